// Engine stand-in: a texture a camera renders into (nothing is rendered).
namespace UnityEngine
{
	public class RenderTexture : Texture
	{
		public int depth;
		public RenderTextureFormat format;
		bool bCreated;

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			iWidth = width;
			iHeight = height;
			this.depth = depth;
			this.format = format;
		}

		public bool IsCreated() { return bCreated; }

		public bool Create()
		{
			bCreated = true;
			return true;
		}

		// The stand-in holds no contents to discard.
		public void DiscardContents()
		{
		}

		public void Release()
		{
			bCreated = false;
		}
	}
}
