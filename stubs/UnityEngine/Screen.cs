// Engine stand-in: the screen is fixed at 1280x720 (GUI space = screen space).
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }

		// The stand-in has no display whose render size could change, so the size stays.
		public static void SetResolution(int width, int height, bool fullscreen)
		{
		}

		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
		{
		}
	}
}
