// Engine stand-in: font style of a GUIStyle.
namespace UnityEngine
{
	public enum FontStyle
	{
		Normal,
		Bold,
		Italic
	}
}
