// Engine stand-in: a GUI event; Host sets Event.current before each round of OnGUI.
namespace UnityEngine
{
	public class Event
	{
		public EventType type;
		public Vector2 mousePosition;
		public KeyCode keyCode;
		public char character;

		static Event s_Current;

		public static Event current
		{
			get { return s_Current; }
			set
			{
				// As Unity does at each OnGUI: identity matrix, no group, white, enabled.
				s_Current = value;
				GUI.ResetState();
			}
		}

		public void Use()
		{
			type = EventType.Used;
		}
	}
}
