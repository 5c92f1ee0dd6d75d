// Engine stand-in: Unity's AndroidJavaClass, a Java class on the phone (see AndroidJavaObject).
namespace UnityEngine
{
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }

		// a static object field (such as UnityPlayer.currentActivity) gives an object standing for it
		public T GetStatic<T>(string fieldName)
		{
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(strClassName + "." + fieldName);
			return default(T);
		}
	}
}
