// Stand-in for UnityEngine's Bounds: an axis-aligned box of center and extents.
using System;

namespace UnityEngine
{
	public struct Bounds
	{
		public Vector3 center, extents;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
		public Vector3 min => center - extents;
		public Vector3 max => center + extents;

		public void Encapsulate(Vector3 p)
		{
			Vector3 a = min, b = max;
			for (int i = 0; i < 3; i++) { a[i] = MathF.Min(a[i], p[i]); b[i] = MathF.Max(b[i], p[i]); }
			center = (a + b) * 0.5f; extents = (b - a) * 0.5f;
		}

		public bool Intersects(Bounds o)
		{
			for (int i = 0; i < 3; i++) if (min[i] > o.max[i] || max[i] < o.min[i]) return false;
			return true;
		}

		public Vector3 ClosestPoint(Vector3 p)
		{
			for (int i = 0; i < 3; i++) p[i] = Mathf.Clamp(p[i], min[i], max[i]);
			return p;
		}
	}
}
