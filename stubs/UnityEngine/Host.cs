// Stand-in for the Unity player loop: the host's controls (frames, touches, keys, screen, scenes, resources).
// Host is the only class here that is not Unity's.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Host
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		internal static List<Touch> touches = new List<Touch>();
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
		internal static string pendingLevel; internal static bool pendingAdditive; internal static AsyncOperation pendingOp;
		public static Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		public static List<string> BuildScenes = new List<string>();
		public static List<string> LoadedScenes = new List<string>();
		public static Dictionary<string, Object> ResourceObjects = new Dictionary<string, Object>();
		public static List<string> LogLines = new List<string>();

		// Clears the scene, time, input and registrations; keeps the persistent data folder.
		public static void Reset()
		{
			objects.Clear(); pendingDestroys.Clear(); touches.Clear(); keys.Clear(); keysDown.Clear();
			pendingLevel = null; pendingOp = null; Scenes.Clear(); BuildScenes.Clear(); LoadedScenes.Clear(); ResourceObjects.Clear(); LogLines.Clear();
			Time.time = Time.deltaTime = Time.realtimeSinceStartup = Time.timeSinceLevelLoad = 0; Time.frameCount = 0; Time.timeScale = 1;
			Application.loadedLevelName = ""; Application.loadedLevel = 0; PlayerPrefs.loaded = null;
			ResetParts?.Invoke();
		}
		public static event Action ResetParts;
		public static void Scene(string name, Action builder) { Scenes[name] = builder; if (!BuildScenes.Contains(name)) BuildScenes.Add(name); }
		public static void Resource(string path, Object o) { MarkAsset(o); ResourceObjects[path] = o; }
		// A prefab: an object that is not in the scene (no messages, not found), to be instantiated.
		public static T Prefab<T>(T o) where T : Object { MarkAsset(o); return o; }
		static void MarkAsset(Object o) { if (o is GameObject g) foreach (var x in g.Tree(true)) x.isAsset = true; }
		public static void Screen(int w, int h) { UnityEngine.Screen.width = w; UnityEngine.Screen.height = h; }
		public static void Touch(float x, float y, TouchPhase phase, int finger = 0)
		{
			// Touches are created with deltaPosition left at zero and tapCount fixed at 1, whereas
			// Unity fills deltaPosition with the movement since the previous frame and counts
			// repeated taps.
			touches.Add(new Touch { fingerId = finger, position = new Vector2(x, y), phase = phase, tapCount = 1 });
		}
		// A tap: a frame with the finger down, then a frame with it lifted.
		public static void Tap(float x, float y) { Touch(x, y, TouchPhase.Began); Frame(); Touch(x, y, TouchPhase.Ended); Frame(); }
		public static void Key(KeyCode k) { keys.Add(k); keysDown.Add(k); }
		public static void Frames(int n, float seconds = 1f / 30) { for (int i = 0; i < n; i++) Frame(seconds); }
		public static void Run(float seconds, float step = 1f / 30) { for (float t = 0; t < seconds - 1e-4f; t += step) Frame(step); }

		internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => !g.isAsset && !g.destroyed).ToList(); }
		static IEnumerable<MonoBehaviour> Live() { return SceneObjects().Where(g => g._active).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled && b.awoken).ToList(); }
		static bool Runs(MonoBehaviour b) { return !b.destroyed && b.go._active && b.enabled; }
		static void StartIt(MonoBehaviour b) { b.started = true; var r = Call(b, "Start"); if (r is IEnumerator e) b.StartCoroutine(e); }
		// As in Unity, a behaviour's Start comes before its first Update, FixedUpdate, LateUpdate or OnGUI.
		static void Each(string m, params object[] a)
		{
			foreach (var b in Live()) if (Runs(b)) { if (!b.started) StartIt(b); if (Runs(b)) Call(b, m, a); }
		}

		public static void Frame(float seconds = 1f / 30)
		{
			Time.deltaTime = seconds * Time.timeScale; Time.time += Time.deltaTime; Time.timeSinceLevelLoad += Time.deltaTime;
			// realtimeSinceStartup advances by the frame's nominal seconds, unscaled, instead of
			// by wall-clock time as in Unity.
			Time.realtimeSinceStartup += seconds; Time.frameCount++;
			DoLoad();
			foreach (var b in Live()) if (!b.started && Runs(b)) StartIt(b);
			// FixedUpdate and the physics step run exactly once per frame, using deltaTime,
			// whereas Unity runs them zero or more times per frame at Time.fixedDeltaTime.
			Each("FixedUpdate");
			Physics.Step(Time.deltaTime);
			Each("Update");
			foreach (var b in Live()) foreach (var inv in b.invokes.Where(i => i.at <= Time.time).ToList())
			{
				if (inv.repeat >= 0) inv.at += Math.Max(inv.repeat, 1e-4f); else b.invokes.Remove(inv);
				if (Call(b, inv.method) is IEnumerator ie) b.StartCoroutine(ie);
			}
			foreach (var b in Live()) foreach (var r in b.routines.ToList()) if (!r.done && r.Ready()) Step(r);
			foreach (var c in SceneObjects().Where(g => g._active).SelectMany(g => g.components).ToList()) if (!c.destroyed && !(c is Behaviour bh && !bh.enabled)) c.EngineUpdate(Time.deltaTime);
			Each("LateUpdate");
			FrameGUI?.Invoke(() => Each("OnGUI"));
			foreach (var d in pendingDestroys.Where(d => d.Value <= Time.time).ToList()) { pendingDestroys.Remove(d); DestroyNow(d.Key); }
			touches.Clear(); keysDown.Clear();
			DoLoad();
		}
		internal static event Action<Action> FrameGUI;

		internal static void LoadLevel(string name, bool additive, AsyncOperation op) { pendingLevel = name; pendingAdditive = additive; pendingOp = op; }
		static void DoLoad()
		{
			if (pendingLevel == null) return;
			string name = pendingLevel; bool add = pendingAdditive; var op = pendingOp; pendingLevel = null;
			// A name with no registered builder still clears the scene and sets loadedLevel to -1,
			// whereas Unity refuses to load a scene missing from the build settings and logs an
			// error.
			if (!add) foreach (var g in SceneObjects().Where(g => g.transform.parent == null && !g.keep).ToList()) DestroyNow(g);
			Application.loadedLevelName = name; Application.loadedLevel = BuildScenes.IndexOf(name); Time.timeSinceLevelLoad = 0;
			LoadedScenes.Add(name);
			if (Scenes.TryGetValue(name, out var build)) build();
			if (op != null) op.done = true;
			foreach (var b in SceneObjects().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList()) if (!b.destroyed) Call(b, "OnLevelWasLoaded", Application.loadedLevel);
		}

		public static void ApplicationPause(bool pause) { foreach (var b in Live()) Call(b, "OnApplicationPause", pause); }
		internal static void Log(string kind, object m) { LogLines.Add(kind + m); }

		internal static Type FindType(string n) { return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(n) ?? a.GetType("UnityEngine." + n)).FirstOrDefault(t => t != null); }

		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal static MethodInfo FindMethod(Type t, string n)
		{
			if (methods.TryGetValue((t, n), out var m)) return m;
			for (var x = t; x != null && m == null; x = x.BaseType)
				m = x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(i => i.Name == n).OrderBy(i => i.GetParameters().Length).FirstOrDefault();
			return methods[(t, n)] = m;
		}
		static object Call(MonoBehaviour b, string n, params object[] a)
		{
			var m = FindMethod(b.GetType(), n);
			if (m == null) return null;
			var ps = m.GetParameters();
			try { return m.Invoke(b, ps.Length == 0 ? null : ps.Length == a.Length ? a : new object[ps.Length]); }
			catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); return null; }
		}
		// Calls a message on one behaviour; a returned IEnumerator runs as a coroutine, as SendMessage does.
		internal static bool Send(MonoBehaviour b, string n, object v, bool withArg)
		{
			var m = FindMethod(b.GetType(), n);
			if (m == null) return false;
			var r = Call(b, n, withArg ? new[] { v } : new object[0]);
			if (r is IEnumerator e) b.StartCoroutine(e);
			return true;
		}
		internal static void Awaken(MonoBehaviour b)
		{
			b.awoken = true;
			Call(b, "Awake");
			if (b.enabled && !b.destroyed && b.go._active) Call(b, "OnEnable");
		}

		internal class Invocation { public string method; public float at, repeat; }
		internal class Routine
		{
			public MonoBehaviour owner; public Coroutine handle; public bool done;
			public Stack<IEnumerator> stack = new Stack<IEnumerator>();
			public object wait; public float until;
			public bool Ready()
			{
				if (wait == null) return true;
				if (wait is WaitForSeconds) return Time.time >= until - 1e-5f;
				if (wait is Coroutine c) return c.done;
				var p = wait.GetType().GetProperty("isDone");
				return p == null || (bool)p.GetValue(wait);
			}
		}
		internal static void Step(Routine r)
		{
			r.wait = null;
			while (r.stack.Count > 0 && !r.done)
			{
				var e = r.stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch { Stop(r); throw; }
				if (r.done) return;
				if (!more) { r.stack.Pop(); continue; }
				var cur = e.Current;
				if (cur is IEnumerator nested) { r.stack.Push(nested); continue; }
				r.wait = cur;
				if (cur is WaitForSeconds w) r.until = Time.time + w.seconds;
				if (cur is Coroutine c && c.done) continue;
				return;
			}
			Stop(r);
		}
		internal static void Stop(Routine r) { r.done = true; r.handle.done = true; r.owner.routines.Remove(r); }

		internal static void DestroyNow(Object o)
		{
			if (o == null) return;
			if (o is GameObject g)
			{
				foreach (Transform c in g.transform.children.ToList()) DestroyNow(c.gameObject);
				foreach (var c in g.components.ToList()) DestroyComponent(c);
				g.destroyed = true;
				if (g.transform.parent != null) g.transform.SetParentLocal(null);
				objects.Remove(g);
			}
			else if (o is Transform t) DestroyNow(t.gameObject);
			else if (o is Component c) { DestroyComponent(c); c.go.components.Remove(c); }
			else o.destroyed = true;
		}
		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour b && b.awoken && !b.destroyed)
			{
				if (b.enabled && b.go._active) Call(b, "OnDisable");
				Call(b, "OnDestroy");
				foreach (var r in b.routines.ToList()) Stop(r);
				b.invokes.Clear();
			}
			c.destroyed = true;
		}

		// Instantiate: a deep copy of the object and its children; references inside point at the copy.
		internal static Object Clone(Object o, Vector3? pos, Quaternion? rot)
		{
			var src = o as GameObject ?? (o as Component)?.gameObject;
			if (src == null) return o;
			var map = new Dictionary<Object, Object>();
			var copy = CopyTree(src, null, map);
			foreach (var g in copy.Tree(true))
				foreach (var c in g.components) { Remap(c, map); c.OnCloned(map); }
			if (pos.HasValue) copy.transform.position = pos.Value;
			if (rot.HasValue) copy.transform.rotation = rot.Value;
			foreach (var g in copy.Tree(true).ToList()) if (g._active) foreach (var b in g.components.OfType<MonoBehaviour>().ToList()) if (!b.awoken) Awaken(b);
			return o is GameObject ? copy : map[o];
		}
		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var g = new GameObject(true) { tag = src.tag, layer = src.layer, _active = src._active };
			g.name = src.transform.parent == null ? src.name + "(Clone)" : src.name;
			map[src] = g;
			foreach (var c in src.components)
			{
				Component n;
				if (c is MonoBehaviour)
				{
					n = (Component)Activator.CreateInstance(c.GetType());
					foreach (var f in Fields(c.GetType()).Where(f => f.IsPublic ? !f.IsNotSerialized : f.IsDefined(typeof(SerializeField))))
						f.SetValue(n, f.GetValue(c));
					((Behaviour)n).enabled = ((Behaviour)c).enabled;
				}
				else n = (Component)Memberwise.Invoke(c, null);
				n.go = g; n.destroyed = false;
				if (n is Transform nt) { nt.children = new List<Transform>(); nt.SetParentLocal(parent); }
				g.components.Add(n);
				map[c] = n;
			}
			foreach (var ch in src.transform.children) CopyTree(ch.gameObject, g.transform, map);
			return g;
		}
		static readonly MethodInfo Memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
		static IEnumerable<FieldInfo> Fields(Type t)
		{
			for (; t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) yield return f;
		}
		static void Remap(Component c, Dictionary<Object, Object> map)
		{
			if (c is Transform) return;
			foreach (var f in Fields(c.GetType())) f.SetValue(c, RemapValue(f.GetValue(c), map, 0));
		}
		static object RemapValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null || depth > 4) return v;
			if (v is Object uo) return map.TryGetValue(uo, out var m) ? m : v;
			var t = v.GetType();
			if (v is Array a && !t.GetElementType().IsPrimitive)
			{
				var n = (Array)a.Clone();
				for (int i = 0; i < n.Length; i++) n.SetValue(RemapValue(n.GetValue(i), map, depth + 1), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var n = (IList)Activator.CreateInstance(t);
				foreach (var x in (IList)v) n.Add(RemapValue(x, map, depth + 1));
				return n;
			}
			if (t.IsClass && t.IsSerializable && t != typeof(string) && !(v is Delegate) && t.Namespace == null)
			{
				var n = Memberwise.Invoke(v, null);
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public)) f.SetValue(n, RemapValue(f.GetValue(v), map, depth + 1));
				return n;
			}
			return v;
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public int fingerId;
		public Vector2 position, deltaPosition;
		public int tapCount;
		public TouchPhase phase;
	}

	public static class Time
	{
		public static float time, deltaTime, realtimeSinceStartup, timeSinceLevelLoad, timeScale = 1;
		public static int frameCount;
	}

	public static class Input
	{
		public static int touchCount { get { return Host.touches.Count; } }
		public static Touch GetTouch(int i) { return Host.touches[i]; }
		public static Touch[] touches { get { return Host.touches.ToArray(); } }
		/// <summary>
		/// GetKey stays true for every key passed to Host.Key until Host.Reset, since this stub has
		/// no key release, unlike Unity, where it is true only while the key is held.
		/// </summary>
		public static bool GetKey(KeyCode k) { return Host.keys.Contains(k); }
		public static bool GetKeyDown(KeyCode k) { return Host.keysDown.Contains(k); }
	}

	public static class Screen
	{
		public static int width = 960, height = 640;
	}

	public static class Application
	{
		public static string loadedLevelName = "";
		public static int loadedLevel;
		/// <summary>
		/// A fixed folder beside the program, not Unity's per-platform user data location.
		/// </summary>
		public static string persistentDataPath = System.IO.Path.Combine(AppContext.BaseDirectory, "PersistentData");
		public static string dataPath { get { return AppContext.BaseDirectory; } }
		public static void LoadLevel(string name) { Host.LoadLevel(name, false, null); }
		public static AsyncOperation LoadLevelAsync(string name) { var op = new AsyncOperation(); Host.LoadLevel(name, false, op); return op; }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { var op = new AsyncOperation(); Host.LoadLevel(name, true, op); return op; }
		/// <summary>
		/// Quit only sends OnApplicationQuit and sets Host.Quitted, and frames keep running
		/// afterwards, whereas a Unity player closes.
		/// </summary>
		public static void Quit() { foreach (var b in Host.SceneObjects().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList()) Host.Send(b, "OnApplicationQuit", null, false); Host.Quitted = true; }
	}
	public static partial class Host { public static bool Quitted; }

	// PlayerPrefs kept in a file under Application.persistentDataPath.
	public static class PlayerPrefs
	{
		internal static Dictionary<string, string> loaded;
		static string File { get { return System.IO.Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }
		static Dictionary<string, string> D
		{
			get
			{
				if (loaded != null) return loaded;
				loaded = new Dictionary<string, string>();
				if (System.IO.File.Exists(File))
					foreach (var l in System.IO.File.ReadAllLines(File)) { int i = l.IndexOf('\t'); if (i > 0) loaded[Uri.UnescapeDataString(l.Substring(0, i))] = Uri.UnescapeDataString(l.Substring(i + 1)); }
				return loaded;
			}
		}
		public static void Save()
		{
			System.IO.Directory.CreateDirectory(Application.persistentDataPath);
			System.IO.File.WriteAllLines(File, D.Select(kv => Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(kv.Value)));
		}
		/// <summary>
		/// Every set or delete writes the whole file at once, whereas Unity keeps changes in memory
		/// until Save or application quit.
		/// </summary>
		static void Set(string k, string v) { D[k] = v; Save(); }
		public static void SetString(string k, string v) { Set(k, v); }
		public static void SetInt(string k, int v) { Set(k, v.ToString()); }
		public static string GetString(string k) { return GetString(k, ""); }
		public static string GetString(string k, string d) { return D.TryGetValue(k, out var v) ? v : d; }
		public static int GetInt(string k, int d) { return D.TryGetValue(k, out var v) && int.TryParse(v, out var i) ? i : d; }
		public static bool HasKey(string k) { return D.ContainsKey(k); }
		public static void DeleteKey(string k) { D.Remove(k); Save(); }
		public static void DeleteAll() { D.Clear(); Save(); }
	}

	public class TextAsset : Object
	{
		internal byte[] data;
		public string text { get { return System.Text.Encoding.UTF8.GetString(data); } }
		public byte[] bytes { get { return data; } }
	}

	// Resources: objects the host registered under a path, else text assets from the output's Resources/ folder.
	public static class Resources
	{
		public static Object Load(string path)
		{
			if (Host.ResourceObjects.TryGetValue(path, out var o)) return o;
			string dir = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", System.IO.Path.GetDirectoryName(path) ?? "");
			if (!System.IO.Directory.Exists(dir)) return null;
			var f = System.IO.Directory.GetFiles(dir, System.IO.Path.GetFileName(path) + ".*").FirstOrDefault();
			// Any file with the requested name comes back as a TextAsset whatever its extension,
			// whereas Unity returns the asset's own type, such as a texture or prefab.
			return f == null ? null : new TextAsset { name = System.IO.Path.GetFileName(path), data = System.IO.File.ReadAllBytes(f) };
		}
		public static T Load<T>(string path) where T : Object { return Load(path) as T; }
		/// <summary>
		/// Only counts the call and returns an operation already done; nothing is unloaded, unlike
		/// Unity.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { Host.UnusedAssetsUnloads++; return new AsyncOperation { done = true }; }
	}
}
