// Engine stand-in: Unity's SplatPrototype (a terrain texture layer).
namespace UnityEngine
{
	public class SplatPrototype
	{
		public Texture2D texture;
		public Texture2D normalMap;
		public Vector2 tileOffset;
		public Vector2 tileSize = new Vector2(15f, 15f);
	}
}
