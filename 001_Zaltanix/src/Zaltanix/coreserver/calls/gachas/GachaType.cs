namespace zaltanix.coreserver.calls.gachas
{
	/// <summary>
	/// The kinds of prize a gacha gives that the client treats on their own (GachaPrizesModel.Type).
	/// </summary>
	public static class GachaType
	{
		public const string CHARACTER = "character";
		public const string CHARACTER_FRAGMENT = "character_fragment";
	}
}
