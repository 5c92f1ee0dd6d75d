// Engine stand-in: Unity's StaticBatchingUtility: combining meshes only speeds up drawing, and the
// stand-in draws nothing, so the objects stay as they are.
namespace UnityEngine
{
	public static class StaticBatchingUtility
	{
		public static void Combine(GameObject[] gos, GameObject staticBatchRoot) { }
	}
}
