// Stand-in for UnityEngine.Transform: the hierarchy with local and world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal List<Transform> children = new List<Transform>();
		Transform _parent;
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return _parent; }
			set
			{
				Vector3 p = position; Quaternion r = rotation; Vector3 s = lossyScale;
				if (_parent != null) _parent.children.Remove(this);
				_parent = value;
				if (value != null) value.children.Add(this);
				position = p; rotation = r;
				Vector3 ps = value == null ? Vector3.one : value.lossyScale;
				localScale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
			}
		}
		internal void SetParentLocal(Transform p) { if (_parent != null) _parent.children.Remove(this); _parent = p; if (p != null) p.children.Add(this); }
		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
			set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		/// <summary>
		/// Setting up turns the current rotation by the step from the old up to the new one, so the
		/// twist about up is kept; Unity instead sets rotation to the turn from world up to the
		/// value, dropping that twist.
		/// </summary>
		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(up, value) * rotation; } }
		/// <summary>
		/// This stub has no setter; in Unity, assigning right sets the rotation that turns world
		/// right onto the value.
		/// </summary>
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Transform root { get { return _parent == null ? this : _parent.root; } }
		public Transform GetChild(int i) { return children[i]; }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 l = localPosition + localRotation * Vector3.Scale(localScale, p);
			return _parent == null ? l : _parent.TransformPoint(l);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (_parent != null) p = _parent.InverseTransformPoint(p);
			Vector3 l = Quaternion.Inverse(localRotation) * (p - localPosition);
			return new Vector3(Div(l.x, localScale.x), Div(l.y, localScale.y), Div(l.z, localScale.z));
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		public void Translate(Vector3 v) { Translate(v, Space.Self); }
		public void Translate(Vector3 v, Space s) { position += s == Space.Self ? rotation * v : v; }
		public void Rotate(Vector3 e) { Rotate(e, Space.Self); }
		public void Rotate(Vector3 e, Space s)
		{
			if (s == Space.Self) localRotation = localRotation * Quaternion.Euler(e);
			else rotation = Quaternion.Euler(e) * rotation;
		}
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
		public void RotateAround(Vector3 axis, float angle) { rotation = Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis) * rotation; }
		public void RotateAroundLocal(Vector3 axis, float angle) { localRotation = localRotation * Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis); }

		public Transform Find(string n)
		{
			Transform t = this;
			foreach (var part in n.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}
	}
}
