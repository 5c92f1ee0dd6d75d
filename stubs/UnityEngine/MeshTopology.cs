// Engine stand-in: Unity's MeshTopology.
namespace UnityEngine
{
	public enum MeshTopology { Triangles = 0, Lines = 3 }
}
