// Engine stand-in: input state of the current frame, filled by InputDriver from the Player's queue.
// A press is both a touch (finger 0) and the left mouse button, as on a phone.
namespace UnityEngine
{
	public static class Input
	{
		internal static Vector3 vMouse;
		internal static bool bHeld;
		internal static bool bDown;
		internal static bool bUp;
		internal static Touch[] arrTouches = new Touch[0];

		public static Vector3 mousePosition { get { return vMouse; } }
		public static int touchCount { get { return arrTouches.Length; } }

		public static Touch GetTouch(int index)
		{
			return arrTouches[index];
		}

		public static bool GetMouseButton(int button)
		{
			return button == 0 && bHeld;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && bDown;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && bUp;
		}
	}
}
