// Engine stand-in: a texture a camera renders into (nothing is rendered).
namespace UnityEngine
{
	public class RenderTexture : Texture
	{
		public int depth;
		public RenderTextureFormat format;

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			iWidth = width;
			iHeight = height;
			this.depth = depth;
			this.format = format;
		}

		public bool Create()
		{
			return true;
		}

		// The stand-in holds no contents to discard.
		public void DiscardContents()
		{
		}

		public void Release()
		{
		}
	}
}
