// Engine stand-in: Unity's AnimationEvent: at `time` in its clip, calls `functionName` on the object.
namespace UnityEngine
{
	public class AnimationEvent
	{
		public float time;
		public string functionName;
		public int intParameter;
	}
}
