// Engine stand-in: Unity's NavMeshPath: the corners NavMesh.CalculatePath found.
namespace UnityEngine
{
	public class NavMeshPath
	{
		public Vector3[] corners = new Vector3[0];
	}
}
