// Engine stand-in: Unity's legacy ParticleAnimator: keeps its settings only.
namespace UnityEngine
{
	public class ParticleAnimator : Component
	{
		public float sizeGrow;
	}
}
