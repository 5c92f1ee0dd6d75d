// Engine stand-in: Unity's SystemInfo for a machine without a graphics device.
namespace UnityEngine
{
	public static class SystemInfo
	{
		public static bool supportsShadows { get { return false; } }
		public static bool supportsRenderTextures { get { return true; } }
		public static string graphicsDeviceName { get { return "Null Device"; } }

		public static bool SupportsRenderTextureFormat(RenderTextureFormat format) { return true; }
	}
}
