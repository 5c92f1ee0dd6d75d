// Engine stand-in: Unity's MeshFilter: holds the mesh of its object.
namespace UnityEngine
{
	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
	}
}
