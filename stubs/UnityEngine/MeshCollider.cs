// Engine stand-in: Unity's MeshCollider: the box of its mesh.
namespace UnityEngine
{
	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;

		public override Bounds bounds
		{
			get { return sharedMesh == null ? base.bounds : ScaledBox(sharedMesh.bounds.center, sharedMesh.bounds.size); }
		}
	}
}
