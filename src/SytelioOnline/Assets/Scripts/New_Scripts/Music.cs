/*
 * Switches background music by scene name. Awake applies the stored music volume and plays the
 * first entry. After each later scene load, the first MusicInfo that lists the scene's name is
 * played, a match with the current track leaves it running, and no match stops playback.
 */
using UnityEngine;

[System.Serializable]
public class MusicInfo
{
	public string Name;
	public AudioClip m_AudioClip;
	public string[] LevelNames;
}

public class Music : MonoBehaviour
{
	public MusicInfo[] Music_Infos;
	
	public AudioSource m_AudioSource;
	
	private int Current_Music_Index;
	
	private float Volume = .2f;
	
	private void Awake()
	{
		Current_Music_Index = 0;
		ChangeVolume();
		PlayMusic();
	}
	
	private void OnLevelWasLoaded(int level)
	{
		// Scene index 0 is ignored, so the current track keeps playing.
		if(level == 0)
		{
			Debug.Log("AUDIO - level was 0");
			return;
		}
		
		string the_level_name = Application.loadedLevelName;
		
		bool valid_music = false;
		
		for(int i = 0; i < Music_Infos.Length; ++i)
		{
			foreach(string name in Music_Infos[i].LevelNames)
			{
				if(name == the_level_name)
				{
					valid_music = true;
					break;
				}
			}
			if(valid_music)
			{
				if(Current_Music_Index == i)
				{
					//it's the same music, don't bother changing anything
					return;
				}
				
				//cool, we've found a track
				Current_Music_Index = i;
				break;
			}
		}
		
		if(valid_music)
		{
			PlayMusic();
		}
		else
		{
			// -1 marks that no track is selected, so any later match differs from it and starts
			// playback.
			Current_Music_Index = -1;
			m_AudioSource.Stop();
		}
	}
	
	private void PlayMusic()
	{
		m_AudioSource.clip = Music_Infos[Current_Music_Index].m_AudioClip;
		m_AudioSource.Play();
	}
	
	public void ChangeVolume()
	{
		string vol_str = string.Empty;
		DATA.GET("music_level", out vol_str);
		Volume = UTILITY.STRING_TO_FLOAT(vol_str);
		m_AudioSource.volume = Volume;
	}
}
