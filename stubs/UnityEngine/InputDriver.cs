// Engine stand-in: the Player queues input here (GUI coordinates, origin top-left); Host takes one
// queued action into each frame. A press always starts a new press (even if the pointer is down);
// Drag presses at its start, moves there in steps and keeps the pointer down until Release.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class InputDriver
	{
		enum Kind { Press, Move, Release, Key, Type }

		struct Act
		{
			public Kind kind;
			public float x, y;
			public KeyCode key;
			public string text;
		}

		const int DRAG_STEPS = 5;

		static Queue<Act> queue = new Queue<Act>();
		static List<Event> listEvents = new List<Event>();
		// Where the pointer is and where the current press began, in GUI coordinates.
		internal static Vector2 vPointer;
		internal static Vector2 vPress;

		public static int Pending { get { return queue.Count; } }

		public static void Press(float x, float y) { queue.Enqueue(new Act { kind = Kind.Press, x = x, y = y }); }
		public static void Release(float x, float y) { queue.Enqueue(new Act { kind = Kind.Release, x = x, y = y }); }

		public static void Drag(float x1, float y1, float x2, float y2)
		{
			Press(x1, y1);
			for (int i = 1; i <= DRAG_STEPS; i++)
			{
				float t = (float)i / DRAG_STEPS;
				queue.Enqueue(new Act { kind = Kind.Move, x = x1 + (x2 - x1) * t, y = y1 + (y2 - y1) * t });
			}
		}

		public static void Key(string keyName)
		{
			queue.Enqueue(new Act { kind = Kind.Key, key = (KeyCode)Enum.Parse(typeof(KeyCode), keyName, true) });
		}

		public static void Type(string text) { queue.Enqueue(new Act { kind = Kind.Type, text = text }); }

		public static void BeginFrame()
		{
			listEvents = new List<Event>();
			Input.bDown = Input.bUp = false;
			TouchPhase phase = TouchPhase.Stationary;
			Vector2 vLast = vPointer;
			if (queue.Count > 0)
			{
				Act a = queue.Dequeue();
				switch (a.kind)
				{
					case Kind.Press:
						vPointer = vPress = new Vector2(a.x, a.y);
						Input.bHeld = Input.bDown = true;
						phase = TouchPhase.Began;
						AddEvent(EventType.MouseDown);
						break;
					case Kind.Move:
						vPointer = new Vector2(a.x, a.y);
						phase = TouchPhase.Moved;
						if (Input.bHeld)
							AddEvent(EventType.MouseDrag);
						break;
					case Kind.Release:
						vPointer = new Vector2(a.x, a.y);
						if (Input.bHeld)
						{
							Input.bHeld = false;
							Input.bUp = true;
							phase = TouchPhase.Ended;
							AddEvent(EventType.MouseUp);
						}
						break;
					case Kind.Key:
						AddEvent(EventType.KeyDown).keyCode = a.key;
						break;
					case Kind.Type:
						foreach (char c in a.text)
							AddEvent(EventType.KeyDown).character = c;
						break;
				}
			}
			Input.vMouse = new Vector3(vPointer.x, Screen.height - vPointer.y, 0f);
			if (Input.bHeld || Input.bUp)
			{
				Touch t = new Touch();
				t.position = Input.vMouse;
				if (phase == TouchPhase.Moved)
					t.deltaPosition = new Vector2(vPointer.x - vLast.x, vLast.y - vPointer.y);
				t.phase = phase;
				Input.arrTouches = new Touch[] { t };
			}
			else
			{
				Input.arrTouches = new Touch[0];
			}
			// Unlike Unity, no Layout event comes before each event here: a frame's list is just
			// the events of its one queued action, followed by this Repaint.
			AddEvent(EventType.Repaint);
		}

		static Event AddEvent(EventType type)
		{
			Event e = new Event();
			e.type = type;
			e.mousePosition = vPointer;
			listEvents.Add(e);
			return e;
		}

		public static List<Event> FrameEvents()
		{
			return listEvents;
		}

		public static void EndFrame()
		{
			Input.bDown = Input.bUp = false;
			if (!Input.bHeld)
				Input.arrTouches = new Touch[0];
		}
	}
}
