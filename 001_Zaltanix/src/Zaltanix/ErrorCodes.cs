namespace zaltanix
{
	/// <summary>
	/// The result codes of the game's operations, the same on the client and the server. None (0) is success; each
	/// area has its range.
	/// </summary>
	public static class ErrorCodes
	{
		public const int None = 0;

		public const int ServerUnreachable = 1;
		public const int InvalidSession = 2;
		public const int InvalidRequest = 3;
		public const int NotEnoughResources = 4;
		public const int PurchaseNotPaid = 5;

		public const int UsedOrInvalidNick = 101;
		public const int UserAlreadyHasNick = 102;
		public const int SocialNetworkLinkDoesNotExist = 103;

		public const int CharacterNone = 0;
		public const int CharacterInvalidInstanceId = 201;
		public const int CharacterInvalidDefinition = 202;
		public const int CharacterMaxLevelNeeded = 203;
		public const int CharacterMaxRarityReached = 204;
		public const int CharacterNoResources = 205;

		public const int ItemsNone = 0;
		public const int ItemsInvalidInstanceId = 301;
		public const int ItemsInvalidOperation = 302;
		public const int ItemsNoQuantity = 303;
		public const int ItemsSourceItemNotFound = 304;
		public const int ItemsCraftingInsufficientItems = 305;
		public const int ItemsCraftingNotEnoughResources = 306;

		public const int SkillsNone = 0;
		public const int SkillsNotUpgradable = 401;
		public const int SkillsSourceItemNotFound = 402;
		public const int SkillResourceNoQuantity = 403;

		public const int BuildingsInvalidOperation = 501;
		public const int BuildingsNotEnoughResources = 502;
		public const int BuildingsNotFinished = 503;

		public const int FriendsMaxFriendsReached = 1501;
		public const int FriendsTodayMaxFriendsReached = 1507;
	}
}
