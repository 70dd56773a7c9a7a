// Stand-in for UnityEngine's object model: Object, Component, Behaviour, attributes, Debug.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string _name;
		internal bool destroyed;
		public virtual string name { get { return _name; } set { _name = value; } }
		public int GetInstanceID() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name; }
		public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && destroyed); }
		public override int GetHashCode() { return GetInstanceID(); }
		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = ReferenceEquals(a, null) || a.destroyed, bn = ReferenceEquals(b, null) || b.destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static void Destroy(Object o) { Destroy(o, 0f); }
		public static void Destroy(Object o, float t) { if (o) Host.pendingDestroys.Add(new KeyValuePair<Object, float>(o, Time.time + t)); }
		public static void DestroyImmediate(Object o) { Host.DestroyNow(o); }
		public static void DontDestroyOnLoad(Object o)
		{
			GameObject g = o as GameObject ?? (o as Component)?.gameObject;
			// A child object marks its root as kept, whereas Unity applies DontDestroyOnLoad only
			// to root objects and warns for others.
			if (g != null) g.transform.root.gameObject.keep = true;
		}
		public static Object Instantiate(Object o, Vector3 position, Quaternion rotation) { return Host.Clone(o, position, rotation); }
		public static T Instantiate<T>(T o) where T : Object { return (T)Host.Clone(o, null, null); }
		public static Object[] FindObjectsOfType(Type t)
		{
			// GameObjects are returned whether active or not, whereas Unity's FindObjectsOfType
			// skips inactive objects.
			if (t == typeof(GameObject)) return Host.SceneObjects().ToArray();
			return Host.SceneObjects().Where(g => g.active).SelectMany(g => g.components).Where(c => t.IsInstanceOfType(c)).ToArray();
		}
		public static Object FindObjectOfType(Type t) { return FindObjectsOfType(t).FirstOrDefault(); }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum Space { World, Self }

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public T GetComponent<T>() where T : class { return go.GetComponent<T>(); }
		public Component GetComponent(Type t) { return go.GetComponent(t); }
		public T GetComponentInChildren<T>() where T : class { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : class { return go.GetComponentsInChildren<T>(); }
		public void SendMessage(string m) { go.SendMessage(m); }
		public void SendMessage(string m, object v) { go.SendMessage(m, v); }
		public void SendMessageUpwards(string m, object v, SendMessageOptions o) { go.SendMessageUpwards(m, v, o); }
		public Renderer renderer { get { return go.renderer; } }
		public Rigidbody rigidbody { get { return go.rigidbody; } }
		public Camera camera { get { return go.camera; } }
		public GUIText guiText { get { return go.guiText; } }
		internal virtual void EngineUpdate(float dt) { }
		internal virtual void OnCloned(Dictionary<Object, Object> map) { }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (this is MonoBehaviour && go != null && go.active && !go.isAsset && ((MonoBehaviour)this).awoken)
					Host.Send((MonoBehaviour)this, value ? "OnEnable" : "OnDisable", null, false);
			}
		}
	}

	public class Coroutine : YieldInstruction { internal bool done; internal Coroutine() { } }
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float s) { seconds = s; } }
	/// <summary>
	/// Host.Routine.Ready treats this as no wait, so the coroutine resumes in the next frame's
	/// coroutine pass rather than at the end of the current frame as in Unity; WaitForFixedUpdate
	/// below is handled the same way.
	/// </summary>
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public class AsyncOperation : YieldInstruction
	{
		internal bool done;
		public bool isDone { get { return done; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		internal List<Host.Routine> routines = new List<Host.Routine>();
		internal List<Host.Invocation> invokes = new List<Host.Invocation>();

		public Coroutine StartCoroutine(IEnumerator e)
		{
			var r = new Host.Routine { owner = this, handle = new Coroutine() };
			r.stack.Push(e);
			routines.Add(r);
			Host.Step(r);
			return r.handle;
		}

		public void Invoke(string method, float time) { invokes.Add(new Host.Invocation { method = method, at = Time.time + time, repeat = -1 }); }
		public void InvokeRepeating(string method, float time, float rate) { invokes.Add(new Host.Invocation { method = method, at = Time.time + time, repeat = rate }); }
	}

	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }

	public static class Debug
	{
		public static void Log(object m) { Host.Log("", m); }
		public static void LogWarning(object m) { Host.Log("Warning: ", m); }
		public static void LogError(object m) { Host.Log("Error: ", m); }
	}
}
