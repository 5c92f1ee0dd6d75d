// Engine stand-in: Unity's legacy ParticleEmitter: keeps whether it emits and its particles.
namespace UnityEngine
{
	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public float minSize = 0.1f;
		public float maxEnergy = 3f;
		public Particle[] particles = new Particle[0];

		// one shot: adds one particle with full energy
		public void Emit()
		{
			Particle[] a = new Particle[particles.Length + 1];
			particles.CopyTo(a, 0);
			a[particles.Length] = new Particle { energy = maxEnergy, startEnergy = maxEnergy, size = minSize };
			particles = a;
		}
	}
}
