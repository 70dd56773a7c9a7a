/*
 * Plays its own AudioSource at the stored music volume when SoundTrack is None; for any other
 * value it loads the scene named EvilWays additively and destroys itself.
 */
using UnityEngine;

public class MusicPlayer : MonoBehaviour {
	public MusicNames SoundTrack;
	internal AudioSource m_AudioSource;
	// Use this for initialization
	void Start () {
		if (SoundTrack == MusicNames.None) {
			PlayMusic();		
		}
		else{
			SoundTrack = MusicNames.EvilWays;
			Application.LoadLevelAdditiveAsync(SoundTrack.ToString());
			Destroy(gameObject);		
		}

	}
	
	private void PlayMusic()
	{
		if(m_AudioSource == null)
		{
			m_AudioSource = gameObject.GetComponent<AudioSource>();
			
			if(m_AudioSource == null)
			{
				// Without an AudioSource there is nothing to play, so the object removes itself.
				Destroy(gameObject);
				return;
			}
		}
		
		string vol_str = string.Empty;
		DATA.GET("music_level", out vol_str);
		Debug.Log ("Music Level is " +vol_str);
		m_AudioSource.volume = UTILITY.STRING_TO_FLOAT(vol_str);
		m_AudioSource.Play();
	}

}
