// Engine stand-in: UnityEngine.PlayerPrefs, kept in ./PlayerPrefs.txt (one "kind<TAB>key<TAB>value" line each), written at each change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		public static string strFile = "PlayerPrefs.txt";
		static Dictionary<string, object> dictPrefs;

		static Dictionary<string, object> Prefs()
		{
			if (dictPrefs != null) return dictPrefs;
			dictPrefs = new Dictionary<string, object>();
			if (!File.Exists(strFile)) return dictPrefs;
			foreach (string line in File.ReadAllLines(strFile, Encoding.UTF8))
			{
				string[] f = line.Split('\t');
				if (f.Length != 3) continue;
				string key = Unescape(f[1]), value = Unescape(f[2]);
				if (f[0] == "i") dictPrefs[key] = int.Parse(value, CultureInfo.InvariantCulture);
				else dictPrefs[key] = value;
			}
			return dictPrefs;
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}

		public static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> p in Prefs())
			{
				string value = Convert.ToString(p.Value, CultureInfo.InvariantCulture);
				sb.Append(p.Value is int ? "i" : "s").Append('\t').Append(Escape(p.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}
			File.WriteAllText(strFile, sb.ToString(), new UTF8Encoding(false));
		}
		static void Set(string key, object value)
		{
			Prefs()[key] = value;
			Save();
		}
		static T Get<T>(string key, T defaultValue)
		{
			return Prefs().TryGetValue(key, out object v) && v is T t ? t : defaultValue;
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static int GetInt(string key) { return Get(key, 0); }
		public static string GetString(string key) { return Get(key, ""); }
		public static bool HasKey(string key) { return Prefs().ContainsKey(key); }
	}
}
