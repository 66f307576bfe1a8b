namespace zaltanix.coreserver.calls.buildingservice
{
	/// <summary>
	/// Ends a construction or upgrade whose time has passed.
	/// </summary>
	public class CallFinishLevelUp : CallBuildingsBase
	{
		public CallFinishLevelUp()
		{
			command = "BuildingService/FinishLevelUp";
		}
	}
}
