// Engine stand-in: the kinds of GUI event (Unity's values; the lower-case name is Unity's old spelling).
namespace UnityEngine
{
	public enum EventType
	{
		MouseDown = 0,
		MouseUp = 1,
		MouseDrag = 3,
		KeyDown = 4,
		Repaint = 7,
		Used = 12,
		repaint = 7
	}
}
