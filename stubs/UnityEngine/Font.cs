// Engine stand-in: a font asset (no glyphs; GUIStyle measures text by font size).
namespace UnityEngine
{
	public class Font : Object
	{
	}
}
