// Stand-in for NGUI's Localization: the texts of the current language, read from the shipped text resource
// "Localization" in NGUI's CSV form. First line "KEY,<language>,<language>..."; then one line per key with
// one value per language; a value holding commas, quotes or line breaks is quoted "..." ("" for a quote).
// As in NGUI, the chosen language is kept in PlayerPrefs ("Language"); the default is English.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
	static bool mLoaded = false;
	static string[] mLanguages = new string[0];
	static Dictionary<string, string[]> mDictionary = new Dictionary<string, string[]>();
	static string mLanguage;
	static int mLanguageIndex = -1;

	/// <summary>The languages of the table, as named on its first line.</summary>
	public static string[] knownLanguages
	{
		get
		{
			Load();
			return mLanguages;
		}
	}

	/// <summary>The current language; setting an unknown language is ignored.</summary>
	public static string language
	{
		get
		{
			if (mLanguage == null && !Select(PlayerPrefs.GetString("Language", "English")) && knownLanguages.Length > 0)
			{
				Select(mLanguages[0]);
			}
			return mLanguage;
		}
		set
		{
			if (mLanguage != value && Select(value))
			{
				PlayerPrefs.SetString("Language", value);
			}
		}
	}

	/// <summary>The text of the key in the current language; the key itself when it is unknown.</summary>
	public static string Get(string key)
	{
		string lang = language;
		string[] values;
		if (key != null && mLanguageIndex >= 0 && mDictionary.TryGetValue(key, out values) && mLanguageIndex < values.Length)
		{
			return values[mLanguageIndex];
		}
		return key;
	}

	static bool Select(string lang)
	{
		Load();
		int index = System.Array.IndexOf(mLanguages, lang);
		if (index < 0) return false;
		mLanguage = lang;
		mLanguageIndex = index;
		return true;
	}

	static void Load()
	{
		if (mLoaded) return;
		mLoaded = true;

		TextAsset asset = Resources.Load("Localization") as TextAsset;
		if (asset == null) return;

		List<string[]> rows = ReadCSV(asset.text);
		if (rows.Count == 0) return;

		string[] header = rows[0];
		mLanguages = new string[header.Length - 1];
		System.Array.Copy(header, 1, mLanguages, 0, mLanguages.Length);

		for (int i = 1; i < rows.Count; ++i)
		{
			string[] row = rows[i];
			if (row[0].Length == 0) continue;
			string[] values = new string[row.Length - 1];
			System.Array.Copy(row, 1, values, 0, values.Length);
			mDictionary[row[0]] = values;
		}
	}

	static List<string[]> ReadCSV(string text)
	{
		List<string[]> rows = new List<string[]>();
		List<string> row = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;

		for (int i = 0; i <= text.Length; ++i)
		{
			char c = (i < text.Length) ? text[i] : '\n';

			if (quoted)
			{
				if (c != '"') field.Append(c);
				else if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); ++i; }
				else quoted = false;
			}
			else if (c == '"') quoted = true;
			else if (c == ',')
			{
				row.Add(field.ToString());
				field.Length = 0;
			}
			else if (c == '\n')
			{
				row.Add(field.ToString());
				field.Length = 0;
				if (row.Count > 1 || row[0].Length > 0) rows.Add(row.ToArray());
				row.Clear();
			}
			else if (c != '\r' && c != '\uFEFF') field.Append(c);
		}
		return rows;
	}
}
