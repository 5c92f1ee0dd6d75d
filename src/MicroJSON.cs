/*
 * Recursive descent over one cursor i, passed by ref to every helper and left just past what each
 * read. ParseValue branches on the first non-space character and recurses for members and items;
 * ParseString reads keys and string values alike.
 */
using System;
using System.Text;
using System.Globalization;
using System.Collections.Generic;

/// <summary>
/// A small JSON reader: an object becomes a Dictionary&lt;string, object&gt;, an array a
/// List&lt;object&gt;, a number a long (or a double when it has a fraction or an exponent), and
/// true/false/null a bool or null. Malformed text throws a FormatException.
/// </summary>
public static class MicroJSON
{
	public static object Deserialize(string json)
	{
		// Null gives null, but empty or all-space text throws, because ParseValue then finds no
		// value.
		if (json == null)
		{
			return null;
		}
		int i = 0;
		object value = ParseValue(json, ref i);
		SkipSpace(json, ref i);
		if (i < json.Length)
		{
			throw new FormatException("MicroJSON: text after the value at " + i);
		}
		return value;
	}

	private static void SkipSpace(string s, ref int i)
	{
		while (i < s.Length && char.IsWhiteSpace(s[i]))
		{
			i++;
		}
	}

	private static void Expect(string s, ref int i, char c)
	{
		SkipSpace(s, ref i);
		if (i >= s.Length || s[i] != c)
		{
			throw new FormatException("MicroJSON: '" + c + "' expected at " + i);
		}
		i++;
	}

	private static object ParseValue(string s, ref int i)
	{
		SkipSpace(s, ref i);
		if (i >= s.Length)
		{
			throw new FormatException("MicroJSON: value expected at " + i);
		}
		char c = s[i];
		if (c == '{')
		{
			Dictionary<string, object> obj = new Dictionary<string, object>();
			i++;
			SkipSpace(s, ref i);
			if (i < s.Length && s[i] == '}')
			{
				i++;
				return obj;
			}
			while (true)
			{
				SkipSpace(s, ref i);
				string key = ParseString(s, ref i);
				Expect(s, ref i, ':');
				// Indexer assignment means a repeated key keeps its last value instead of
				// throwing.
				obj[key] = ParseValue(s, ref i);
				SkipSpace(s, ref i);
				if (i < s.Length && s[i] == ',')
				{
					// A trailing comma, as in {"a":1,}, loops back and fails in ParseString, which
					// expects a quote.
					i++;
					continue;
				}
				Expect(s, ref i, '}');
				return obj;
			}
		}
		if (c == '[')
		{
			List<object> list = new List<object>();
			i++;
			SkipSpace(s, ref i);
			if (i < s.Length && s[i] == ']')
			{
				i++;
				return list;
			}
			while (true)
			{
				list.Add(ParseValue(s, ref i));
				SkipSpace(s, ref i);
				if (i < s.Length && s[i] == ',')
				{
					i++;
					continue;
				}
				Expect(s, ref i, ']');
				return list;
			}
		}
		if (c == '"')
		{
			return ParseString(s, ref i);
		}
		// A prefix match is enough: "trueX" yields true here and leaves "X" for the caller, where
		// Expect or Deserialize then throws.
		foreach (string word in new string[] { "true", "false", "null" })
		{
			if (string.CompareOrdinal(s, i, word, 0, word.Length) == 0)
			{
				i += word.Length;
				return word == "null" ? null : (object)(word == "true");
			}
		}
		int start = i;
		// "-12" parses as long -12 and "2.5e1" as double 25; an empty run, as at an unknown
		// letter, fails long.Parse.
		while (i < s.Length && "+-0123456789.eE".IndexOf(s[i]) >= 0)
		{
			i++;
		}
		string number = s.Substring(start, i - start);
		if (number.IndexOfAny(new char[] { '.', 'e', 'E' }) >= 0)
		{
			return double.Parse(number, NumberStyles.Float, CultureInfo.InvariantCulture);
		}
		return long.Parse(number, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture);
	}

	private static string ParseString(string s, ref int i)
	{
		Expect(s, ref i, '"');
		StringBuilder sb = new StringBuilder();
		while (true)
		{
			if (i >= s.Length)
			{
				throw new FormatException("MicroJSON: unterminated string");
			}
			char c = s[i++];
			if (c == '"')
			{
				return sb.ToString();
			}
			if (c != '\\')
			{
				sb.Append(c);
				continue;
			}
			// Escapes without a case here, such as \" \\ \/, append the character after the
			// backslash.
			char e = s[i++];
			switch (e)
			{
				case 'b': sb.Append('\b'); break;
				case 'f': sb.Append('\f'); break;
				case 'n': sb.Append('\n'); break;
				case 'r': sb.Append('\r'); break;
				case 't': sb.Append('\t'); break;
				case 'u':
					sb.Append((char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
					i += 4;
					break;
				default: sb.Append(e); break;
			}
		}
	}
}
