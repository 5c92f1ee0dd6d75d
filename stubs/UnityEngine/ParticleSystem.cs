// Engine stand-in: Unity's ParticleSystem: keeps its settings and its particles; simulates nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public float size;
			public Vector3 velocity;
			public float lifetime;
		}

		public float startSpeed = 5f;
		public float startSize = 1f;
		public float startLifetime = 5f;
		public float emissionRate = 10f;
		public float gravityModifier;
		public bool enableEmission = true;
		public bool isPlaying = true;	// plays on awake, as Unity's default
		List<Particle> lParticles = new List<Particle>();

		public int GetParticles(Particle[] particles)
		{
			int n = System.Math.Min(particles.Length, lParticles.Count);
			lParticles.CopyTo(0, particles, 0, n);
			return n;
		}

		public void SetParticles(Particle[] particles, int size)
		{
			lParticles = new List<Particle>(particles);
			lParticles.RemoveRange(size, lParticles.Count - size);
		}
	}
}
