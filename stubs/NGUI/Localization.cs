// Stand-in for NGUI's Localization and ByteReader (CSV dictionary "Localization": KEY,<language>,... columns).
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class ByteReader
{
	readonly string mText;
	int mPos;

	public ByteReader(byte[] bytes) { mText = bytes != null ? Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF') : ""; }
	public ByteReader(TextAsset asset) : this(asset != null ? asset.bytes : null) { }

	bool canRead { get { return mPos < mText.Length; } }

	string ReadLine()
	{
		if (!canRead) return null;
		int end = mText.IndexOf('\n', mPos);
		if (end < 0) end = mText.Length;
		string line = mText.Substring(mPos, end - mPos).TrimEnd('\r');
		mPos = end + 1;
		return line;
	}

	// "key = value" lines; blank lines and // comments are skipped.
	public Dictionary<string, string> ReadDictionary()
	{
		Dictionary<string, string> dict = new Dictionary<string, string>();
		string line;
		while ((line = ReadLine()) != null)
		{
			if (line.StartsWith("//")) continue;
			int eq = line.IndexOf('=');
			if (eq <= 0) continue;
			string key = line.Substring(0, eq).Trim();
			dict[key] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
		}
		return dict;
	}

	// One CSV row: fields split by commas; a quoted field may hold commas, newlines and "" for a quote.
	public List<string> ReadCSV()
	{
		if (!canRead) return null;
		List<string> fields = new List<string>();
		StringBuilder sb = new StringBuilder();
		bool quoted = false, wasQuoted = false;
		while (mPos < mText.Length)
		{
			char ch = mText[mPos++];
			if (quoted)
			{
				if (ch == '"')
				{
					if (mPos < mText.Length && mText[mPos] == '"') { sb.Append('"'); mPos++; }
					else quoted = false;
				}
				else sb.Append(ch);
			}
			else if (ch == '"' && sb.Length == 0) { quoted = true; wasQuoted = true; }
			else if (ch == ',') { fields.Add(wasQuoted ? sb.ToString() : sb.ToString().Trim()); sb.Clear(); wasQuoted = false; }
			else if (ch == '\n') break;
			else if (ch != '\r') sb.Append(ch);
		}
		fields.Add(wasQuoted ? sb.ToString() : sb.ToString().Trim());
		return fields;
	}
}

public static class Localization
{
	static string[] mLanguages;
	static Dictionary<string, string[]> mDict;
	static string mLanguage;
	static int mColumn;

	public static string language
	{
		get { load(); return mLanguage; }
		// Setting a language here only changes the column Get reads; unlike NGUI it neither stores
		// the choice in PlayerPrefs nor tells labels to relocalize, so text already shown keeps
		// its old language.
		set
		{
			mDict = null;
			load();
			int i = System.Array.IndexOf(mLanguages, value);
			if (i < 0) { Debug.LogWarning("Localization: no language " + value); return; }
			mLanguage = value;
			mColumn = i;
		}
	}

	static void load()
	{
		if (mDict != null) return;
		mDict = new Dictionary<string, string[]>();
		mLanguages = new string[0];
		TextAsset asset = Resources.Load("Localization", typeof(TextAsset)) as TextAsset;
		if (asset == null) return;
		ByteReader reader = new ByteReader(asset);
		List<string> header = reader.ReadCSV();
		if (header == null || header.Count < 2) return;
		mLanguages = header.GetRange(1, header.Count - 1).ToArray();
		mLanguage = mLanguages[0];
		List<string> row;
		while ((row = reader.ReadCSV()) != null)
		{
			if (row.Count < 2 || string.IsNullOrEmpty(row[0])) continue;
			string[] values = new string[mLanguages.Length];
			for (int i = 0; i < values.Length && i + 1 < row.Count; i++) values[i] = row[i + 1].Replace("\\n", "\n");
			mDict[row[0]] = values;
		}
	}

	public static string Get(string key)
	{
		if (string.IsNullOrEmpty(key)) return key;
		load();
		string[] values;
		if (mDict.TryGetValue(key, out values) && mColumn < values.Length && !string.IsNullOrEmpty(values[mColumn])) return values[mColumn];
		return key;
	}
}
