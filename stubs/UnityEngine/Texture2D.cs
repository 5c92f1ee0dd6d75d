// Engine stand-in: a 2D texture. Pixels set by code are kept; an image's pixels are not decoded
// (art is blank), only its size is read, so a loaded texture reads clear.
namespace UnityEngine
{
	public class Texture2D : Texture
	{
		Color[] arrPixels;

		public Texture2D(int width, int height)
		{
			iWidth = width;
			iHeight = height;
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) : this(width, height) { }

		Color[] Pixels
		{
			get
			{
				if (arrPixels == null)
					arrPixels = new Color[iWidth * iHeight];
				return arrPixels;
			}
		}

		// Coordinates wrap, as with Unity's default wrap mode (Repeat).
		int Index(int x, int y)
		{
			x = ((x % iWidth) + iWidth) % iWidth;
			y = ((y % iHeight) + iHeight) % iHeight;
			return y * iWidth + x;
		}

		public Color GetPixel(int x, int y)
		{
			return Pixels[Index(x, y)];
		}

		public void SetPixel(int x, int y, Color color)
		{
			Pixels[Index(x, y)] = color;
		}

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			Color[] block = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					block[j * blockWidth + i] = GetPixel(x + i, y + j);
			return block;
		}

		public void SetPixels(Color[] colors)
		{
			arrPixels = (Color[])colors.Clone();
		}

		// Uploads to the graphics card in Unity; the stand-in has none.
		public void Apply()
		{
		}

		// Takes the size from a PNG's IHDR chunk; false (texture unchanged) if the data is no PNG.
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != 'P' || data[12] != 'I' || data[13] != 'H')
				return false;
			iWidth = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			iHeight = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			arrPixels = null;
			return true;
		}
	}
}
