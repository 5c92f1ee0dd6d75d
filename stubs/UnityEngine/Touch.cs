// Engine stand-in: one finger on the screen (position in screen pixels, origin bottom-left).
namespace UnityEngine
{
	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
	}
}
