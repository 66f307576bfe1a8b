namespace zaltanix.coreserver.calls.buildingservice
{
	/// <summary>
	/// Ends a construction or upgrade under way at once, paid with premium currency.
	/// </summary>
	public class CallFinishLevelUpInstantly : CallBuildingsBase
	{
		public CallFinishLevelUpInstantly()
		{
			command = "BuildingService/FinishLevelUpInstantly";
		}
	}
}
