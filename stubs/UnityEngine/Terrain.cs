// Engine stand-in: Unity's Terrain: holds its TerrainData; draws nothing.
namespace UnityEngine
{
	public class Terrain : Behaviour
	{
		public TerrainData terrainData = new TerrainData();
	}
}
