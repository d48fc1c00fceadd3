using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's string tables, one per language: Resources "Localization/Russian" and "Localization/English"
/// (text files with [Section] headers and "key = value" lines; a value in double quotes keeps its inner spaces).
/// Menus fetch their texts in DoLocalize and fetch them again when GetLanguage changes.
/// </summary>
public static class Localization
{
	/// <summary>
	/// Code indexes arrays by (int)language: 0 = Russian, 1 = English. None marks a menu that is not localized yet.
	/// </summary>
	public enum Languages : byte
	{
		Russian = 0,
		English = 1,
		None = 2
	}

	// English until MainMenuTW.Start sets the player's language, so texts asked for earlier are English.
	static Languages language = Languages.English;
	static Dictionary<string, Dictionary<string, string>> table;
	static readonly HashSet<string> warned = new HashSet<string>();

	public static Languages GetLanguage
	{
		get { return language; }
	}

	/// <summary>Makes lang the current language and loads its table (None stands for English).</summary>
	public static void SetLanguage(Languages lang)
	{
		language = lang == Languages.Russian ? Languages.Russian : Languages.English;
		table = Load(language.ToString());
	}

	/// <summary>The text of key in section; a missing one gives the key itself (warned once).</summary>
	public static string GetString(string section, string key)
	{
		if (table == null)
			table = Load(language.ToString());
		Dictionary<string, string> keys;
		string value;
		if (table.TryGetValue(section, out keys) && keys.TryGetValue(key, out value))
			return value;
		if (warned.Add(language + "/" + section + "/" + key))
			Debug.LogWarning("Localization: no text for " + section + "/" + key + " in " + language);
		return key;
	}

	/// <summary>Texts shared by many screens: section "Common".</summary>
	public static string GetCommonString(string key)
	{
		return GetString("Common", key);
	}

	static Dictionary<string, Dictionary<string, string>> Load(string name)
	{
		var result = new Dictionary<string, Dictionary<string, string>>();
		TextAsset asset = Resources.Load("Localization/" + name) as TextAsset;
		if (asset == null)
		{
			Debug.LogWarning("Localization: no string table Resources/Localization/" + name);
			return result;
		}
		Dictionary<string, string> section = null;
		foreach (string raw in asset.text.Split('\n'))
		{
			string line = raw.Trim().TrimStart('\uFEFF');
			if (line.Length == 0 || line[0] == '#')
				continue;
			if (line[0] == '[' && line[line.Length - 1] == ']')
			{
				string sectionName = line.Substring(1, line.Length - 2).Trim();
				if (!result.TryGetValue(sectionName, out section))
					result[sectionName] = section = new Dictionary<string, string>();
				continue;
			}
			int eq = line.IndexOf('=');
			if (eq <= 0 || section == null)
			{
				Debug.LogWarning("Localization: line not understood in " + name + ": " + line);
				continue;
			}
			string value = line.Substring(eq + 1).Trim();
			if (value.Length >= 2 && value[0] == '"' && value[value.Length - 1] == '"')
				value = value.Substring(1, value.Length - 2);
			section[line.Substring(0, eq).Trim()] = value;
		}
		return result;
	}
}
