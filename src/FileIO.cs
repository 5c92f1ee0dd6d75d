using System;
using System.IO;
using System.Text;
using System.Globalization;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads a data table as UTF-8 text: fields are separated by a tab, records by a line break, and
/// each Get call takes the next field whatever its record. Empty lines are skipped. A table starts
/// with its record count. Tables (bInstalled true, the default) are the files the install and the
/// update write under Resource.DAT_DIR; otherwise the name is a Unity Resources path (see ReadFile).
/// A missing file fails CheckFile; reading past the end or a malformed number throws.
/// </summary>
public class FileIO
{
	private string strFile;
	private List<string> fields;
	private int iPos;

	public FileIO(string file, bool bInstalled = true)
	{
		string text = null;
		if (bInstalled)
		{
			strFile = Resource.DAT_DIR + file;
			if (File.Exists(strFile))
			{
				text = File.ReadAllText(strFile, Encoding.UTF8);
			}
		}
		else
		{
			strFile = file;
			TextAsset asset = (TextAsset)Resources.Load(file, typeof(TextAsset));
			if (asset != null)
			{
				text = asset.text;
			}
		}
		if (text == null)
		{
			return;
		}

		fields = new List<string>();
		foreach (string line in text.TrimStart('\uFEFF').Split('\n'))
		{
			string record = line.TrimEnd('\r');
			if (record != string.Empty)
			{
				fields.AddRange(record.Split('\t'));
			}
		}
	}

	public bool CheckFile()
	{
		if (fields == null)
		{
			Debuger.LogWarning("FileIO: no file " + strFile);
		}
		return fields != null;
	}

	private string Next()
	{
		if (fields == null || iPos >= fields.Count)
		{
			throw new EndOfStreamException("FileIO: read past the end of " + strFile);
		}
		return fields[iPos++];
	}

	public byte GetByte()
	{
		return byte.Parse(Next(), CultureInfo.InvariantCulture);
	}

	public short GetShort()
	{
		return short.Parse(Next(), CultureInfo.InvariantCulture);
	}

	public int GetInt()
	{
		return int.Parse(Next(), CultureInfo.InvariantCulture);
	}

	public float GetFloat()
	{
		return float.Parse(Next(), CultureInfo.InvariantCulture);
	}

	public string GetString()
	{
		return Next();
	}

	public void Close()
	{
		fields = null;
	}
}
