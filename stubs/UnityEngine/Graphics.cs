// Engine stand-in: UnityEngine.Graphics; in OnGUI a texture draw is recorded like GUI.DrawTexture.
namespace UnityEngine
{
	public static class Graphics
	{
		public static void DrawTexture(Rect screenRect, Texture texture, Material mat)
		{
			if (texture != null)
				GUI.Draw(screenRect, "Texture " + GUI.TextureName(texture));
		}

		public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder, Material mat)
		{
			DrawTexture(screenRect, texture, mat);
		}
	}
}
