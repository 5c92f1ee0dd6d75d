// Engine stand-in: Unity's AnimationCullingType.
namespace UnityEngine
{
	public enum AnimationCullingType { AlwaysAnimate }
}
