namespace Zaltanix.Rings.UI
{
	// The texts of the current language by key and sheet name, as LanguageWrapper keeps them.
	public static class Language
	{
		public static string Get(string _key, string _sheet)
		{
			return LanguageWrapper.Get(_key, _sheet);
		}

		public static LanguageCode CurrentLanguage()
		{
			return LanguageWrapper.CurrentLanguage();
		}
	}
}
