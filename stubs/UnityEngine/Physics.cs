// Stand-in for UnityEngine's cameras, colliders, raycasts, rigidbodies, trigger/collision messages and NavMeshAgent.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5, fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000;
		public Rect rect = new Rect(0, 0, 1, 1);
		public float far { get { return farClipPlane; } set { farClipPlane = value; } }
		public static Camera main { get { return Host.SceneObjects().Where(g => g.active && g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); } }
		public static Camera mainCamera { get { return main; } }
		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }
		public float aspect { get { var p = pixelRect; return p.height == 0 ? 1 : p.width / p.height; } }
		float HalfHeight(float z) { return orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }
		public Vector3 ScreenToViewportPoint(Vector3 s) { var p = pixelRect; return new Vector3((s.x - p.x) / p.width, (s.y - p.y) / p.height, s.z); }
		public Vector3 ViewportToScreenPoint(Vector3 v) { var p = pixelRect; return new Vector3(p.x + v.x * p.width, p.y + v.y * p.height, v.z); }
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = HalfHeight(v.z);
			return transform.TransformPoint(Unscale(new Vector3((v.x * 2 - 1) * h * aspect, (v.y * 2 - 1) * h, v.z)));
		}
		public Vector3 WorldToViewportPoint(Vector3 w)
		{
			Vector3 l = Vector3.Scale(transform.lossyScale, transform.InverseTransformPoint(w));
			float h = HalfHeight(l.z);
			return h == 0 ? new Vector3(0.5f, 0.5f, l.z) : new Vector3(l.x / (h * aspect) / 2 + 0.5f, l.y / h / 2 + 0.5f, l.z);
		}
		Vector3 Unscale(Vector3 l) { var s = transform.lossyScale; return new Vector3(l.x / s.x, l.y / s.y, l.z / s.z); }
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
		public Vector3 WorldToScreenPoint(Vector3 w) { return ViewportToScreenPoint(WorldToViewportPoint(w)); }
		public Ray ScreenPointToRay(Vector3 s)
		{
			if (orthographic) return new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane)), transform.forward);
			return new Ray(transform.position, ScreenToWorldPoint(new Vector3(s.x, s.y, 1)) - transform.position);
		}
	}

	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		public Rigidbody attachedRigidbody { get { for (var t = transform; t != null; t = t.parent) { var r = t.GetComponent<Rigidbody>(); if (r != null) return r; } return null; } }
		internal virtual Bounds LocalBounds { get { return new Bounds(Vector3.zero, Vector3.one); } }
		public Bounds bounds
		{
			get
			{
				var lb = LocalBounds; var b = new Bounds(transform.TransformPoint(lb.center), Vector3.zero);
				for (int i = 0; i < 8; i++) b.Encapsulate(transform.TransformPoint(lb.center + Vector3.Scale(lb.extents, new Vector3((i & 1) * 2 - 1, (i & 2) - 1, (i & 4) / 2 - 1))));
				return b;
			}
		}
		// Ray against the collider's box in the world, along its turned and scaled axes (a sphere is tested as a sphere);
		// an axis scaled to nothing leaves the box flat there.
		public virtual bool Raycast(Ray ray, out RaycastHit hit, float distance)
		{
			hit = new RaycastHit();
			var lb = LocalBounds;
			Vector3 s = transform.lossyScale, c = transform.TransformPoint(lb.center);
			float t0 = 0, t1 = float.MaxValue;
			for (int a = 0; a < 3; a++)
			{
				Vector3 u = transform.rotation * (a == 0 ? Vector3.right : a == 1 ? Vector3.up : Vector3.forward);
				float half = Mathf.Abs(s[a]) * lb.extents[a], p = Vector3.Dot(ray.origin - c, u), q = Vector3.Dot(ray.direction, u);
				if (Mathf.Abs(q) < 1e-9f) { if (Mathf.Abs(p) > half) return false; continue; }
				float ta = (-half - p) / q, tb = (half - p) / q;
				if (ta > tb) { var x = ta; ta = tb; tb = x; }
				t0 = Mathf.Max(t0, ta); t1 = Mathf.Min(t1, tb);
				if (t0 > t1) return false;
			}
			if (t0 <= 0) return false; // as in Unity, a ray does not hit a collider it starts inside
			return Hit(ray, ray.direction * t0, distance, out hit);
		}
		internal bool Hit(Ray ray, Vector3 offset, float distance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			float dist = offset.magnitude;
			if (dist > distance) return false;
			// The normal is the reversed ray direction, not the surface normal Unity reports.
			hit.point = ray.origin + offset; hit.distance = dist; hit.collider = this; hit.normal = -ray.direction;
			return true;
		}
	}
	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		internal override Bounds LocalBounds { get { return new Bounds(center, size); } }
	}
	public class SphereCollider : Collider
	{
		public Vector3 center; public float radius = 0.5f;
		internal override Bounds LocalBounds { get { return new Bounds(center, Vector3.one * radius * 2); } }
		public override bool Raycast(Ray ray, out RaycastHit hit, float distance)
		{
			hit = new RaycastHit();
			var s = transform.lossyScale; float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
			Vector3 c = transform.TransformPoint(center), oc = ray.origin - c, d = ray.direction.normalized;
			float b = Vector3.Dot(oc, d), q = oc.sqrMagnitude - r * r, disc = b * b - q;
			if (disc < 0) return false;
			float t = -b - Mathf.Sqrt(disc); if (t < 0) return false;
			return Hit(ray, d * t, distance, out hit);
		}
	}
	public class CapsuleCollider : Collider
	{
		public Vector3 center; public float radius = 0.5f, height = 2; public int direction = 1;
		/// <summary>
		/// A capsule is raycast and overlap-tested as its bounding box, not as a capsule as in
		/// Unity.
		/// </summary>
		internal override Bounds LocalBounds { get { var s = Vector3.one * radius * 2; s[direction] = Mathf.Max(height, radius * 2); return new Bounds(center, s); } }
	}
	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
		/// <summary>
		/// A mesh is tested as the box of its bounds, not triangle by triangle as Unity's
		/// MeshCollider is.
		/// </summary>
		internal override Bounds LocalBounds { get { var m = sharedMesh ?? GetComponent<MeshFilter>()?.sharedMesh; return m != null ? m.bounds : new Bounds(Vector3.zero, Vector3.one); } }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float mass = 1, drag, angularDrag = 0.05f;
		public bool isKinematic, useGravity = true, freezeRotation;
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public void AddForce(Vector3 f) { if (!isKinematic) velocity += f * Time.deltaTime / mass; }
		public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }
		/// <summary>
		/// The position is ignored, so no torque results, unlike Unity, which adds torque from the
		/// offset to the centre of mass.
		/// </summary>
		public void AddForceAtPosition(Vector3 f, Vector3 p) { AddForce(f); }
		public void AddTorque(Vector3 t) { if (!isKinematic && !freezeRotation) angularVelocity += t * Time.deltaTime / mass; }
		public void AddRelativeTorque(Vector3 t) { AddTorque(transform.TransformDirection(t)); }
		internal void Move(float dt)
		{
			if (isKinematic) return;
			// Gravity is never applied here, so useGravity has no effect, unlike Unity.
			transform.position += velocity * dt;
			if (angularVelocity.sqrMagnitude > 0) transform.rotation = Quaternion.Euler(angularVelocity * Mathf.Rad2Deg * dt) * transform.rotation;
			velocity *= Mathf.Clamp01(1 - drag * dt); angularVelocity *= Mathf.Clamp01(1 - angularDrag * dt);
		}
	}

	public struct ContactPoint { public Vector3 point; public Collider thisCollider, otherCollider; }
	public class Collision
	{
		public Collider collider; public Vector3 relativeVelocity; public ContactPoint[] contacts;
	}

	public static class Physics
	{
		static IEnumerable<Collider> Live() { return Host.SceneObjects().Where(g => g.active).SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled).ToList(); }
		public static RaycastHit[] RaycastAll(Ray ray, float distance = float.PositiveInfinity, int layerMask = -5)
		{
			var hits = new List<RaycastHit>();
			foreach (var c in Live()) if (((1 << c.gameObject.layer) & layerMask) != 0 && c.Raycast(ray, out var h, distance)) hits.Add(h);
			return hits.OrderBy(h => h.distance).ToArray();
		}
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance = float.PositiveInfinity, int layerMask = -5)
		{
			var all = RaycastAll(ray, distance, layerMask);
			hit = all.FirstOrDefault();
			return all.Length > 0;
		}
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		// Moves rigidbodies by their velocity, then sends trigger and collision messages where colliders overlap.
		internal static void Step(float dt)
		{
			// Bodies only move by their velocity; overlapping colliders are reported but never
			// pushed apart, unlike Unity's collision response.
			foreach (var r in Host.SceneObjects().Where(g => g.active).SelectMany(g => g.components.OfType<Rigidbody>()).ToList()) r.Move(dt);
			var cs = Live().ToList();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < cs.Count; i++)
				for (int j = i + 1; j < cs.Count; j++)
				{
					Collider a = cs[i], b = cs[j];
					Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					if ((ra == null && rb == null) || ra == rb) continue;
					// Overlap uses world-aligned bounding boxes, so spheres and rotated boxes
					// report contact sooner than Unity's exact shape test.
					if (a.bounds.Intersects(b.bounds)) now.Add((a, b));
				}
			foreach (var p in now) Notify(p, touching.Contains(p) ? "Stay" : "Enter");
			foreach (var p in touching.Where(p => !now.Contains(p)).ToList()) if (p.Item1 && p.Item2) Notify(p, "Exit");
			touching = now;
		}
		static void Notify((Collider a, Collider b) p, string phase)
		{
			bool trig = p.a.isTrigger || p.b.isTrigger;
			Tell(p.a, p.b, trig, phase); Tell(p.b, p.a, trig, phase);
		}
		static void Tell(Collider self, Collider other, bool trig, string phase)
		{
			if (!self || !other) return;
			object arg = other;
			if (!trig) arg = new Collision { collider = other, relativeVelocity = (other.attachedRigidbody?.velocity ?? Vector3.zero) - (self.attachedRigidbody?.velocity ?? Vector3.zero), contacts = new[] { new ContactPoint { point = other.bounds.ClosestPoint(self.bounds.center), thisCollider = self, otherCollider = other } } };
			string m = (trig ? "OnTrigger" : "OnCollision") + phase;
			self.gameObject.SendMessage(m, arg, SendMessageOptions.DontRequireReceiver);
			var r = self.attachedRigidbody;
			if (r != null && r.gameObject != self.gameObject) r.gameObject.SendMessage(m, arg, SendMessageOptions.DontRequireReceiver);
		}
	}

	// Moves straight toward its destination at its speed.
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f, stoppingDistance;
		public bool updateRotation = true, updatePosition = true;
		Vector3? dest;
		public bool SetDestination(Vector3 d) { dest = d; return true; }
		public bool hasPath { get { return dest.HasValue; } }
		public float remainingDistance { get { return dest.HasValue ? Vector3.Distance(Flat(transform.position), Flat(dest.Value)) : 0; } }
		public Vector3 velocity { get; private set; }
		public void ResetPath() { dest = null; velocity = Vector3.zero; }
		static Vector3 Flat(Vector3 v) { return new Vector3(v.x, 0, v.z); }
		internal override void EngineUpdate(float dt)
		{
			if (!dest.HasValue) return;
			Vector3 to = Flat(dest.Value) - Flat(transform.position);
			float step = speed * dt, left = Mathf.Max(0, to.magnitude - stoppingDistance);
			if (left <= 0) { velocity = Vector3.zero; return; }
			// Full speed is reached at once, with no acceleration and no path around obstacles,
			// unlike Unity's agent, and the height is left unchanged.
			Vector3 move = to.normalized * Mathf.Min(step, left);
			velocity = dt > 0 ? move / dt : Vector3.zero;
			if (updatePosition) transform.position += move;
			if (updateRotation && move.sqrMagnitude > 0) transform.rotation = Quaternion.LookRotation(move);
		}
	}
}
