using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

// The localization texts. Each language is one file, Resources/Localization/<LanguageCode>.json, of the form
// { "SHEET": { "KEY": "text" } }, read the first time the language is used. A key that is not there gives the key itself.
public static class Language
{
	private const string TEXTS_FOLDER = "Localization/";

	private static LanguageCode currentLanguage = LanguageCode.ENGLISH_US;
	private static Dictionary<LanguageCode, Dictionary<string, Dictionary<string, string>>> texts = new Dictionary<LanguageCode, Dictionary<string, Dictionary<string, string>>>();

	public static LanguageCode CurrentLanguage()
	{
		return currentLanguage;
	}

	public static void SwitchLanguage(LanguageCode language)
	{
		if (language != null)
		{
			currentLanguage = language;
		}
	}

	public static string Get(string key, string sheet)
	{
		if (key == null)
		{
			return string.Empty;
		}

		Dictionary<string, string> sheetTexts;
		string text;
		if (sheet != null && GetTexts(currentLanguage).TryGetValue(sheet, out sheetTexts) && sheetTexts.TryGetValue(key, out text))
		{
			return text;
		}
		return key;
	}

	private static Dictionary<string, Dictionary<string, string>> GetTexts(LanguageCode language)
	{
		Dictionary<string, Dictionary<string, string>> sheets;
		if (!texts.TryGetValue(language, out sheets))
		{
			TextAsset file = Resources.Load<TextAsset>(TEXTS_FOLDER + language);
			if (file != null)
			{
				sheets = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(file.text);
			}
			if (sheets == null)
			{
				Debug.LogWarning("#Language# no texts for " + language);
				sheets = new Dictionary<string, Dictionary<string, string>>();
			}
			texts.Add(language, sheets);
		}
		return sheets;
	}
}
