// Engine stand-in: Unity's AnimationState: which clip, whether it plays, its time and speed.
namespace UnityEngine
{
	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public bool enabled;
		public float time;
		public float speed = 1f;
		public WrapMode wrapMode;

		public float length { get { return clip.length; } }
	}
}
