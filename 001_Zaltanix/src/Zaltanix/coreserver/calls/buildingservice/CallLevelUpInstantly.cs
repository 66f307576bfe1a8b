namespace zaltanix.coreserver.calls.buildingservice
{
	/// <summary>
	/// Upgrades a building to its next level at once, paid with premium currency.
	/// </summary>
	public class CallLevelUpInstantly : CallBuildingsBase
	{
		public CallLevelUpInstantly()
		{
			command = "BuildingService/LevelUpInstantly";
		}
	}
}
