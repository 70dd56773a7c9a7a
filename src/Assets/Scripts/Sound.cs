/*
 * Plays named sound effects through the shared instance Sound.m. Each call creates a child
 * GameObject with its own AudioSource, and the volume is read from the saved "sound_level" each
 * time. One-shot sounds remove themselves when finished. Looping sounds are kept one per name in
 * Looping_Sounds until Stop is called, and ChangeVolume applies a new saved level to them.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SoundInfo{
	public string Name;
	public AudioClip Clip;

}

public class Sound : MonoBehaviour {

	public static Sound m = null;
	
	public List<SoundInfo> Sound_Infos;
	
	/// <summary>
	/// This dictionary is created in Start, so ChangeVolume, Stop and looping Play need Start to
	/// have run first.
	/// </summary>
	public Dictionary<string, AudioSource> Looping_Sounds;
	
	public void ChangeVolume(string name){
		
		if(Looping_Sounds.ContainsKey(name)){
			string percentage = "0.0";
			DATA.GET("sound_level", out percentage);
			
			Looping_Sounds[name].volume = UTILITY.STRING_TO_FLOAT(percentage);
		}
		
	}
	
	/// <summary>
	/// The given volume is saved as sound_level only for this one play, and the previous saved
	/// value is put back afterwards.
	/// </summary>
	public void Play(string name, bool loop, float volume){
		string percentage = "0.0";
		DATA.GET("sound_level", out percentage);
		
		DATA.SET("sound_level", volume.ToString());
		
		Play(name, loop);
		
		DATA.SET("sound_level",percentage);
	}
	
	public void Play(string name){
		Play(name, false);
	}
	
	public void Play(string name, bool loop){
		
		bool found = false;
		AudioClip sound = new AudioClip();
		
		// The loop does not stop at a match, so when names repeat, the last matching entry is the
		// one played.
		foreach(SoundInfo info in Sound_Infos){
			if(info.Name == name){
				found = true;
				
				sound = info.Clip;
			}
		}
		
		if(!found){
			return;
		}
		
		GameObject music = new GameObject("Sound - " + name);
		music.transform.parent = transform;

		
		AudioSource audio = music.AddComponent<AudioSource>();
		
		string percentage = "0.0";
		DATA.GET("sound_level", out percentage);
		
		audio.clip = sound;
		audio.volume = UTILITY.STRING_TO_FLOAT(percentage); 
		audio.loop = loop;
		
		if(!loop){
			// A one-shot sound is removed 0.15 seconds after its clip ends.
			Destroy(music, sound.length + 0.15f);
		}else{
			
			// A second looping play of the same name is thrown away, so the sound that is already
			// playing is not doubled.
			if(!Looping_Sounds.ContainsKey(name)){
				Looping_Sounds.Add(name,audio);
			}else{
				Destroy(music);
				return;
			}
		}
		
		audio.Play();
		
	}
	
	void Start () {
		m = this;
		
		Looping_Sounds = new Dictionary<string, AudioSource>();
	}
	
	public void Stop(string name){
		if(Looping_Sounds.ContainsKey(name)){
			Destroy(Looping_Sounds[name].gameObject);
			Looping_Sounds.Remove(name);
		}
	}
	
	
}
