// Engine stand-in: Unity's Random, from a fixed seed so that runs repeat exactly.
namespace UnityEngine
{
	public static class Random
	{
		static readonly System.Random rnd = new System.Random(0);

		public static float value { get { return (float)rnd.NextDouble(); } }
		public static float Range(float min, float max) { return min + (float)rnd.NextDouble() * (max - min); }
		// int version: max exclusive, as in Unity
		public static int Range(int min, int max) { return max <= min ? min : rnd.Next(min, max); }
	}
}
