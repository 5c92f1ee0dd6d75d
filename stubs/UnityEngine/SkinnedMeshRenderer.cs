// Engine stand-in: Unity's SkinnedMeshRenderer: a renderer that holds its own mesh.
namespace UnityEngine
{
	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;

		protected override Mesh RendererMesh { get { return sharedMesh; } }
	}
}
