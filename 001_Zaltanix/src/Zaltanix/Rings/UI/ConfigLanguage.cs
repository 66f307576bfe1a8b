namespace Zaltanix.Rings.UI
{
	// The language keys of the names the UI shows for stats and main menu buttons.
	public static class ConfigLanguage
	{
		public static string GetStatLocalization(string _statId)
		{
			return "ST_" + _statId.ToUpper();
		}

		public static string GetButtonFunctionLocalization(ConfigUI.GAME_MENU_BUTTON_FUNCIONS _function)
		{
			return "BU_BUTTON_FUNCTION_" + _function;
		}
	}
}
