// Engine stand-in: Unity's AudioClip: a name and a length in seconds; no samples.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;
	}
}
