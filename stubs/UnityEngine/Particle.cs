// Engine stand-in: Unity's legacy Particle (of a ParticleEmitter).
namespace UnityEngine
{
	public struct Particle
	{
		public float energy;
		public float startEnergy;
		public float size;
	}
}
