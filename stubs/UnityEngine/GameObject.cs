// Stand-in for UnityEngine.GameObject: components, activity, tags, finding and messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool keep, isAsset, _active = true;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, null) { }
		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			Host.objects.Add(this);
			AddComponent<Transform>();
			if (types != null) foreach (var t in types) AddComponent(t);
		}
		internal GameObject(bool bare) { Host.objects.Add(this); }

		public Transform transform { get { return (Transform)components[0]; } }

		public bool active
		{
			get { return _active; }
			set
			{
				if (_active == value) return;
				_active = value;
				if (isAsset || destroyed) return;
				foreach (var c in components.OfType<MonoBehaviour>().ToList())
				{
					if (value) { if (!c.awoken) Host.Awaken(c); else if (c.enabled) Host.Send(c, "OnEnable", null, false); }
					else { if (c.enabled && c.awoken) Host.Send(c, "OnDisable", null, false); foreach (var r in c.routines.ToList()) Host.Stop(r); }
				}
			}
		}
		public void SetActiveRecursively(bool v)
		{
			active = v;
			foreach (Transform c in transform.children.ToList()) c.gameObject.SetActiveRecursively(v);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type t)
		{
			var c = (Component)Activator.CreateInstance(t);
			c.go = this;
			components.Add(c);
			if (c is MonoBehaviour mb && _active && !isAsset) Host.Awaken(mb);
			return c;
		}
		public Component AddComponent(string t) { return AddComponent(Host.FindType(t)); }

		public T GetComponent<T>() where T : class { return components.OfType<T>().FirstOrDefault(); }
		public Component GetComponent(Type t) { return components.FirstOrDefault(c => t.IsInstanceOfType(c)); }
		internal IEnumerable<GameObject> Tree(bool inactive)
		{
			if (!inactive && !_active) yield break;
			yield return this;
			foreach (Transform c in transform.children.ToList()) foreach (var g in c.gameObject.Tree(inactive)) yield return g;
		}
		public T GetComponentInChildren<T>() where T : class { return Tree(false).SelectMany(g => g.components).OfType<T>().FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() where T : class { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool inactive) where T : class { return Tree(inactive).SelectMany(g => g.components).OfType<T>().ToArray(); }

		public void SendMessage(string m) { SendMessage(m, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string m, object v) { SendMessage(m, v, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string m, SendMessageOptions o) { SendMessage(m, null, o); }
		public void SendMessage(string m, object v, SendMessageOptions o)
		{
			bool got = false;
			foreach (var c in components.OfType<MonoBehaviour>().ToList()) got |= Host.Send(c, m, v, true);
			if (!got && o == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + m + " has no receiver!");
		}
		public void SendMessageUpwards(string m) { SendMessageUpwards(m, null, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string m, object v, SendMessageOptions o)
		{
			// The options are ignored in this stub: no error is logged when nothing up the chain
			// receives the message, as Unity does with RequireReceiver.
			for (Transform t = transform; t != null; t = t.parent) t.gameObject.SendMessage(m, v, SendMessageOptions.DontRequireReceiver);
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				var root = Host.SceneObjects().FirstOrDefault(g => g.active && g.transform.parent == null && g.name == parts[0]);
				var t = root == null ? null : root.transform.Find(parts[1]);
				return t == null ? null : t.gameObject;
			}
			return Host.SceneObjects().FirstOrDefault(g => g.active && g.name == name);
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		/// <summary>
		/// An undefined tag just finds nothing in this stub, unlike Unity, which throws for a tag
		/// the tag manager does not define.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Host.SceneObjects().Where(g => g.active && g.tag == tag).ToArray(); }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
	}
}
