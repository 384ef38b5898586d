using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's texts in the preferred language, read from Resources/Languages/&lt;language&gt;: one
/// KEY=value a line, '#' starts a comment line, "\n" in a value is a line break.
/// </summary>
public static class Localized
{
	const string LanguageKey = "LANGUAGE";
	const string DefaultLanguage = "en";

	static Dictionary<string, string> strings;
	static string loadedLanguage;

	public static string PreferredLanguage
	{
		get { return PlayerPrefs.GetString(LanguageKey, DefaultLanguage); }
		set { PlayerPrefs.SetString(LanguageKey, value); }
	}

	public static void Load(string language)
	{
		strings = new Dictionary<string, string>();
		loadedLanguage = language;
		TextAsset asset = Resources.Load<TextAsset>("Languages/" + language);
		if (!asset)
		{
			Debug.LogWarningFormat("Language {0} not found", language);
			return;
		}
		foreach (string line in asset.text.Split('\n'))
		{
			int split = line.IndexOf('=');
			if (split <= 0 || line.StartsWith("#"))
			{
				continue;
			}
			strings[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim().Replace("\\n", "\n");
		}
	}

	/// <summary>
	/// Loads the preferred language first if another one (or none) is loaded.
	/// </summary>
	public static string GetString(string key, out bool success)
	{
		string language = PreferredLanguage;
		if (strings == null || loadedLanguage != language)
		{
			Load(language);
		}
		string value = null;
		success = key != null && strings.TryGetValue(key, out value);
		return value;
	}

	public static string GetStringDefault(string key, string fallback)
	{
		bool success;
		string value = GetString(key, out success);
		return success ? value : fallback;
	}
}
