// Stand-in for UnityEngine animation: Animation (its clips by name and which one plays), AnimationState, AnimationClip, WrapMode.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, ClampForever = 8 }

	public sealed class AnimationClip : Object
	{
		public float length { get; internal set; }
		public WrapMode wrapMode;
		// A curve makes the clip at least as long as its last key.
		public void SetCurve(string relativePath, System.Type type, string propertyName, AnimationCurve curve) { foreach (var k in curve.keys) length = Mathf.Max(length, k.time); }
	}
	public struct Keyframe { public float time, value; public Keyframe(float time, float value) { this.time = time; this.value = value; } }
	public sealed class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) { return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd)); }
	}

	public sealed class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public WrapMode wrapMode;
		public int layer;
		public float time;
		public bool enabled;
		public float length { get { return clip.length; } }
		internal AnimationState Copy() { return (AnimationState)MemberwiseClone(); }
	}

	public sealed class Animation : Behaviour
	{
		List<AnimationState> states = new List<AnimationState>();
		public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }
		public void AddClip(AnimationClip clip, string name)
		{
			states.RemoveAll(s => s.name == name);
			states.Add(new AnimationState { name = name, clip = clip, wrapMode = clip.wrapMode });
		}
		public AnimationClip GetClip(string name) { var s = this[name]; return s == null ? null : s.clip; }
		public bool Play(string name)
		{
			var s = this[name];
			if (s == null) return false;
			foreach (var o in states) if (o.layer == s.layer) o.enabled = false;
			s.enabled = true; s.time = 0;
			return true;
		}
		/// <summary>
		/// CrossFade plays the clip at once in this stub, unlike Unity, which blends it in over
		/// fadeLength.
		/// </summary>
		public void CrossFade(string name, float fadeLength) { Play(name); }
		public void Stop(string name) { var s = this[name]; if (s != null) { s.enabled = false; s.time = 0; } }
		public bool IsPlaying(string name) { var s = this[name]; return s != null && s.enabled; }
		internal override void EngineUpdate(float dt)
		{
			foreach (var s in states)
				if (s.enabled && (s.time += dt) >= s.length && (s.wrapMode == WrapMode.Once || s.wrapMode == WrapMode.Default)) { s.enabled = false; s.time = 0; }
		}
		internal override void OnCloned(Dictionary<Object, Object> map) { states = states.Select(s => s.Copy()).ToList(); }
	}

	public static partial class Host
	{
		public static AnimationClip NewAnimationClip(string name, float length, WrapMode wrapMode = WrapMode.Default) { return new AnimationClip { name = name, length = length, wrapMode = wrapMode }; }
	}
}
