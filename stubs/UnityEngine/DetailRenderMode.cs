// Engine stand-in: Unity's DetailRenderMode.
namespace UnityEngine
{
	public enum DetailRenderMode { GrassBillboard, VertexLit, Grass }
}
