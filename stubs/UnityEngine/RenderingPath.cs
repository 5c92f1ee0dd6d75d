// Engine stand-in: Unity's RenderingPath.
namespace UnityEngine
{
	public enum RenderingPath { UsePlayerSettings = -1 }
}
