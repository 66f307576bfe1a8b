namespace zaltanix.coreserver.calls.buildingservice
{
	/// <summary>
	/// Cancels a construction or upgrade under way; its cost is given back.
	/// </summary>
	public class CallCancelLevelUp : CallBuildingsBase
	{
		public CallCancelLevelUp()
		{
			command = "BuildingService/CancelLevelUp";
		}
	}
}
