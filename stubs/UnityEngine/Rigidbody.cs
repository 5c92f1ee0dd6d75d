// Engine stand-in: Unity's Rigidbody: keeps its settings; the stand-in simulates no bodies.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public bool isKinematic;
	}
}
