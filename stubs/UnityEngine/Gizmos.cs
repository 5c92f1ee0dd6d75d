// Engine stand-in: Unity's Gizmos: editor drawing, which the stand-in has no view for.
namespace UnityEngine
{
	public static class Gizmos
	{
		public static Color color = Color.white;

		public static void DrawLine(Vector3 from, Vector3 to) { }
	}
}
