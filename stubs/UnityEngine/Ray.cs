// Stand-in for UnityEngine's Ray and RaycastHit: a ray, and what a physics raycast hit.
namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform => collider == null ? null : collider.attachedRigidbody != null ? collider.attachedRigidbody.transform : collider.transform;
	}
}
