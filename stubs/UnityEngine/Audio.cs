// Stand-in for UnityEngine audio: AudioClip, AudioSource (records what it plays), AudioRolloffMode.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AudioRolloffMode { Linear }

	public sealed class AudioClip : Object
	{
		public float length { get; internal set; }
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1, maxDistance = 500;
		public bool loop;
		public int priority = 128;
		public AudioRolloffMode rolloffMode;
		public bool isPlaying { get; private set; }
		float played;
		public void Play() { isPlaying = true; played = 0; Host.Played.Add((this, clip, volume)); }
		public void Stop() { isPlaying = false; }
		internal override void EngineUpdate(float dt)
		{
			// Playback ends after clip.length seconds whatever the pitch in this stub, unlike
			// Unity, where pitch changes how long a clip lasts.
			if (isPlaying && !loop && (played += dt) >= (clip == null ? 0 : clip.length)) isPlaying = false;
		}
	}

	public static partial class Host
	{
		// Every AudioSource.Play: the source, its clip and its volume at that moment.
		public static List<(AudioSource source, AudioClip clip, float volume)> Played = new List<(AudioSource, AudioClip, float)>();
		public static AudioClip NewAudioClip(string name, float length) { return new AudioClip { name = name, length = length }; }
		static readonly bool audioHooked = HookAudio();
		static bool HookAudio() { ResetParts += () => Played.Clear(); return true; }
	}
}
