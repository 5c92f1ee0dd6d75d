// Engine stand-in: Unity's TerrainData: keeps its prototypes and splat weights.
namespace UnityEngine
{
	public class TerrainData : Object
	{
		public SplatPrototype[] splatPrototypes = new SplatPrototype[0];
		public DetailPrototype[] detailPrototypes = new DetailPrototype[0];
		public float[,,] alphamaps;

		// the stand-in's alpha map is the last one set, whatever its offset
		public void SetAlphamaps(int x, int y, float[,,] map) { alphamaps = map; }
	}
}
