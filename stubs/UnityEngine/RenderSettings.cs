// Engine stand-in: Unity's RenderSettings: keeps the scene's render settings.
namespace UnityEngine
{
	public static class RenderSettings
	{
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
		public static Material skybox;
	}
}
