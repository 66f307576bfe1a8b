// The game's way to the localization texts (Language).
public static class LanguageWrapper
{
	public static string Get(string key, LanguageSheetType sheet)
	{
		return Language.Get(key, sheet == null ? null : sheet.ToString());
	}

	public static string Get(string key, string sheet)
	{
		return Language.Get(key, sheet);
	}

	public static LanguageCode CurrentLanguage()
	{
		return Language.CurrentLanguage();
	}

	public static void SwitchLanguage(LanguageCode language)
	{
		Language.SwitchLanguage(language);
	}
}
