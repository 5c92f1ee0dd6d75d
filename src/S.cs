using System.IO;
using NGettext;
using UnityEngine;

/// <summary>
/// The gettext wrapper. The source strings are the Chinese texts; LoadMO reads the language's
/// catalogue "Language/&lt;language&gt;" (a .mo file in Resources) when one ships, and S._ returns the
/// translation, or the text itself when there is no catalogue or no entry for it.
/// </summary>
public static class S
{
	private static Catalog catalog;

	public static string _(string text)
	{
		if (catalog == null || text == null)
		{
			return text;
		}
		return catalog.GetString(text);
	}

	public static void LoadMO(string language)
	{
		catalog = null;
		TextAsset mo = (TextAsset)Resources.Load("Language/" + language, typeof(TextAsset));
		if (mo != null)
		{
			catalog = new Catalog(new MemoryStream(mo.bytes));
			Resources.UnloadAsset(mo);
		}
		Debuger.Log("S.LoadMO " + language + (catalog != null ? " loaded" : ": no catalogue"));
	}
}
