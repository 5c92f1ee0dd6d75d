// Engine stand-in: a texture's size and name; no pixels are drawn.
namespace UnityEngine
{
	public class Texture : Object
	{
		internal int iWidth;
		internal int iHeight;

		public int width { get { return iWidth; } }
		public int height { get { return iHeight; } }
	}
}
