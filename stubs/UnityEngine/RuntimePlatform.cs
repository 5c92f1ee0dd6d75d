// Engine stand-in: UnityEngine.RuntimePlatform.
namespace UnityEngine
{
	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }
}
