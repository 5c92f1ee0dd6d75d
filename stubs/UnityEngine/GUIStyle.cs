// Engine stand-in: a GUI style. No font is rasterised: CalcSize measures half the font size for a
// Latin character and the full size for any other (CJK), lines 1.2 font sizes high.
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public class GUIStyle
	{
		const int DEFAULT_FONT_SIZE = 14;

		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState active = new GUIStyleState();
		public GUIStyleState onNormal = new GUIStyleState();
		public Font font;
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public bool wordWrap;
		public bool richText;
		public RectOffset border = new RectOffset();

		static GUIStyle s_None = new GUIStyle();
		public static GUIStyle none { get { return s_None; } }

		public GUIStyle() { }

		public GUIStyle(GUIStyle other)
		{
			normal = Copy(other.normal);
			active = Copy(other.active);
			onNormal = Copy(other.onNormal);
			font = other.font;
			fontSize = other.fontSize;
			fontStyle = other.fontStyle;
			alignment = other.alignment;
			wordWrap = other.wordWrap;
			richText = other.richText;
			border = new RectOffset(other.border.left, other.border.right, other.border.top, other.border.bottom);
		}

		static GUIStyleState Copy(GUIStyleState s)
		{
			return new GUIStyleState { background = s.background, textColor = s.textColor };
		}

		float Size { get { return fontSize > 0 ? fontSize : DEFAULT_FONT_SIZE; } }

		string[] Lines(GUIContent content)
		{
			string text = content.text ?? "";
			if (richText)
				text = Regex.Replace(text, "</?(b|i|size|color)(=[^>]*)?>", "");
			return text.Split('\n');
		}

		float LineWidth(string line)
		{
			float w = 0f;
			foreach (char c in line)
				w += c < 128 ? Size / 2f : Size;
			return w;
		}

		public Vector2 CalcSize(GUIContent content)
		{
			string[] lines = Lines(content);
			float w = 0f;
			foreach (string line in lines)
				w = Mathf.Max(w, LineWidth(line));
			return new Vector2(w, lines.Length * Size * 1.2f);
		}

		public float CalcHeight(GUIContent content, float width)
		{
			int n = 0;
			foreach (string line in Lines(content))
				n += wordWrap && width > 0f ? Mathf.Max(1, Mathf.CeilToInt(LineWidth(line) / width)) : 1;
			return n * Size * 1.2f;
		}
	}
}
