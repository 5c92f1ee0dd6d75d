// Engine stand-in: the renderer draws no pixels; each GUI draw of a Repaint is recorded as one line
// "x y width height what" (screen rect after GUI.matrix, then the text or texture name).
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public static class GUIRecorder
	{
		public static List<string> Lines = new List<string>();

		public static void BeginRepaint()
		{
			Lines.Clear();
		}

		public static void Record(Rect r, string what)
		{
			Lines.Add(string.Format(CultureInfo.InvariantCulture, "{0:0.#} {1:0.#} {2:0.#} {3:0.#} {4}",
				r.x, r.y, r.width, r.height, what.Replace("\n", "\\n")));
		}
	}
}
