// Engine stand-in: pixel formats of a Texture2D.
namespace UnityEngine
{
	public enum TextureFormat
	{
		ARGB32 = 5,
		RGBA32 = 4
	}
}
