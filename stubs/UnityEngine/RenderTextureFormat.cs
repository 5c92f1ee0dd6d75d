// Engine stand-in: formats of a RenderTexture.
namespace UnityEngine
{
	public enum RenderTextureFormat
	{
		Default = 7
	}
}
