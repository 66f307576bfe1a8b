namespace zaltanix.coreserver.calls.buildingservice
{
	/// <summary>
	/// Creates the player's main building.
	/// </summary>
	public class CallCreateMainBuilding : CallBuildingsBase
	{
		public CallCreateMainBuilding()
		{
			command = "BuildingService/CreateMainBuilding";
		}
	}
}
