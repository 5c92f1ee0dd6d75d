// Engine stand-in: Unity's DetailPrototype (a terrain detail layer).
namespace UnityEngine
{
	public class DetailPrototype
	{
		public float bendFactor = 0.1f;
		/// <summary>
		/// Both colours start as transparent black here, unlike Unity's opaque defaults.
		/// </summary>
		public Color dryColor;
		public Color healthyColor;
		public float maxHeight = 2f;
		public float maxWidth = 2f;
		public float minHeight = 1f;
		public float minWidth = 1f;
		public float noiseSpread = 0.1f;
		public GameObject prototype;
		public Texture2D prototypeTexture;
		public DetailRenderMode renderMode = DetailRenderMode.Grass;
		public bool usePrototypeMesh;
	}
}
