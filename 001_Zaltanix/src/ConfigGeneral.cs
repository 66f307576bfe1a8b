public static partial class ConfigGeneral
{
	// Width / height of the start camera, set at boot by TaskSetAspectRatio.
	public static float aspectRatio = 16f / 9f;

	// A building tapped is squeezed and back in this time (seconds), to this scale.
	public const float MAX_DURATION_CLICK_BUILDING = 0.3f;
	public const float MAX_SIZE_CLICK_BUILDING = 1.1f;

	// The chat ticker shows once the first chapter is played this far.
	public const int MIN_LEVEL_SHOW_CHAT = 3;

	public const string EMAIL_FEEDBACK = "support@zaltanix.com";

	private const int TIPS = 10;
	private const int SHOP_TIPS = 5;

	// The key part of the texts of an error code's popup (ME_ERRORCODE_<key>_TITLE / _MSG): the code's name in
	// capitals (CharacterNoResources -> CHARACTERNORESOURCES); empty, for the generic popup, when no code has it.
	public static string GetErrorKey(int _errorCode)
	{
		if (_errorCode == zaltanix.ErrorCodes.None)
			return string.Empty;
		foreach (System.Reflection.FieldInfo field in typeof(zaltanix.ErrorCodes).GetFields())
		{
			if (field.IsLiteral && field.FieldType == typeof(int) && (int)field.GetValue(null) == _errorCode)
				return field.Name.ToUpper();
		}
		return string.Empty;
	}

	public static string GetTip()
	{
		return LanguageWrapper.Get("BU_TIP_" + UnityEngine.Random.Range(1, TIPS + 1), LanguageSheetType.BUILDER);
	}

	public static string GetShopTip()
	{
		return LanguageWrapper.Get("ME_SHOP_TIP_" + UnityEngine.Random.Range(1, SHOP_TIPS + 1), LanguageSheetType.MESSAGES);
	}
}
