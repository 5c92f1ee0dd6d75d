// Engine stand-in: Unity's immediate-mode GUI. Controls react to the events InputDriver makes (a
// button fires on MouseUp when its press and release both fall inside it); during Repaint each draw
// is recorded by GUIRecorder. Screen point = GUI.matrix * (group offset + local point).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static Color color = Color.white;
		public static bool enabled = true;
		public static int depth;

		// The open groups, in GUI space before the matrix; each clips what is inside it.
		static List<Rect> listGroups = new List<Rect>();
		static bool bTextFocus;
		static Rect rTextFocus;

		internal static void ResetState()
		{
			matrix = Matrix4x4.identity;
			color = Color.white;
			enabled = true;
			listGroups.Clear();
		}

		internal static Vector2 Offset()
		{
			return listGroups.Count > 0 ? listGroups[listGroups.Count - 1].position : Vector2.zero;
		}

		static Rect Unclip(Rect r)
		{
			Vector2 o = Offset();
			return new Rect(r.x + o.x, r.y + o.y, r.width, r.height);
		}

		// The screen rect of a rect in group-free GUI space: the box around its corners after the matrix.
		static Rect ToScreen(Rect a)
		{
			float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
			for (int i = 0; i < 4; i++)
			{
				Vector3 p = matrix.MultiplyPoint3x4(new Vector3(i % 2 == 0 ? a.xMin : a.xMax, i < 2 ? a.yMin : a.yMax, 0f));
				x0 = Mathf.Min(x0, p.x); y0 = Mathf.Min(y0, p.y);
				x1 = Mathf.Max(x1, p.x); y1 = Mathf.Max(y1, p.y);
			}
			return new Rect(x0, y0, x1 - x0, y1 - y0);
		}

		// Is the screen point inside the local rect and inside every open group?
		static bool Hit(Rect r, Vector2 screenPoint)
		{
			Vector2 p = matrix.inverse.MultiplyPoint3x4(screenPoint);
			foreach (Rect g in listGroups)
				if (!g.Contains(p))
					return false;
			return Unclip(r).Contains(p);
		}

		internal static void Draw(Rect r, string what)
		{
			if (Event.current == null || Event.current.type != EventType.Repaint)
				return;
			// What the open groups clip away is not drawn.
			Rect a = Unclip(r);
			foreach (Rect g in listGroups)
			{
				if (!g.Overlaps(a))
					return;
				float x = Mathf.Max(a.xMin, g.xMin), y = Mathf.Max(a.yMin, g.yMin);
				a = new Rect(x, y, Mathf.Min(a.xMax, g.xMax) - x, Mathf.Min(a.yMax, g.yMax) - y);
			}
			GUIRecorder.Record(ToScreen(a), what);
		}

		static string Describe(string kind, string text, GUIStyle style)
		{
			string s = kind + " \"" + text + "\"";
			if (style != null && style.normal.background != null)
				s += " [" + TextureName(style.normal.background) + "]";
			return s;
		}

		// A texture made from bytes has no name in Unity: its size stands for it.
		internal static string TextureName(Texture t)
		{
			return string.IsNullOrEmpty(t.name) ? "(" + t.width + "x" + t.height + ")" : t.name;
		}

		static bool Clicked(Rect r)
		{
			Event e = Event.current;
			if (e == null || !enabled)
				return false;
			if (e.type == EventType.MouseDown && Hit(r, e.mousePosition))
			{
				e.Use();
			}
			else if (e.type == EventType.MouseUp && Hit(r, e.mousePosition) && Hit(r, InputDriver.vPress))
			{
				e.Use();
				return true;
			}
			return false;
		}

		public static void BeginGroup(Rect r)
		{
			listGroups.Add(Unclip(r));
		}

		public static void BeginGroup(Rect r, string text)
		{
			Label(r, text);
			BeginGroup(r);
		}

		public static void EndGroup()
		{
			if (listGroups.Count > 0)
				listGroups.RemoveAt(listGroups.Count - 1);
		}

		public static void Label(Rect r, string text)
		{
			Label(r, text, GUIStyle.none);
		}

		public static void Label(Rect r, string text, GUIStyle style)
		{
			if (!string.IsNullOrEmpty(text) || style.normal.background != null)
				Draw(r, Describe("Label", text, style));
		}

		public static bool Button(Rect r, string text, GUIStyle style)
		{
			bool clicked = Clicked(r);
			Draw(r, Describe("Button", text, style));
			return clicked;
		}

		public static void DrawTexture(Rect r, Texture image)
		{
			if (image != null)
				Draw(r, "Texture " + TextureName(image));
		}

		public static string TextField(Rect r, string text, GUIStyle style)
		{
			Event e = Event.current;
			text = text ?? "";
			bool focused = bTextFocus && rTextFocus == ToScreen(Unclip(r));
			if (e != null && enabled)
			{
				if (e.type == EventType.MouseDown && Hit(r, e.mousePosition))
				{
					bTextFocus = focused = true;
					rTextFocus = ToScreen(Unclip(r));
					e.Use();
				}
				else if (e.type == EventType.MouseDown && focused)
				{
					bTextFocus = focused = false;
				}
				else if (e.type == EventType.KeyDown && focused)
				{
					if (e.keyCode == KeyCode.Backspace && text.Length > 0)
						text = text.Substring(0, text.Length - 1);
					else if (e.character >= ' ')
						text += e.character;
					e.Use();
				}
			}
			Draw(r, Describe("TextField", text, style) + (focused ? " focused" : ""));
			return text;
		}

		public static int SelectionGrid(Rect r, int selected, string[] texts, int xCount, GUIStyle style)
		{
			if (texts.Length == 0)
				return selected;
			int rows = (texts.Length + xCount - 1) / xCount;
			float w = r.width / xCount, h = r.height / rows;
			for (int i = 0; i < texts.Length; i++)
			{
				Rect cell = new Rect(r.x + (i % xCount) * w, r.y + (i / xCount) * h, w, h);
				if (Clicked(cell))
					selected = i;
				Draw(cell, Describe(i == selected ? "Grid selected" : "Grid", texts[i], style));
			}
			return selected;
		}
	}
}
