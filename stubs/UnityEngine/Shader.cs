// Engine stand-in: a shader known by name (the game's shaders ship with it, so Find always finds).
namespace UnityEngine
{
	public class Shader : Object
	{
		public static Shader Find(string name)
		{
			return new Shader { name = name };
		}
	}
}
