// Engine stand-in: Unity's DetailRenderMode.
namespace UnityEngine
{
	public enum DetailRenderMode { Grass = 2 }
}
