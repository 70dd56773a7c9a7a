// Stand-in for UnityEngine's legacy particles: ParticleEmitter, ParticleAnimator, Particle (values held, nothing simulated).
namespace UnityEngine
{
	public struct Particle
	{
		public float energy;
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public float minSize = 0.1f, maxSize = 0.1f;
		public Vector3 localVelocity;
		public Particle[] particles = new Particle[0];
	}

	public sealed class ParticleAnimator : Component
	{
		public float sizeGrow;
	}
}
