namespace zaltanix.coreserver.calls.buildingservice
{
	/// <summary>
	/// Collects what a building has produced into the player's resources.
	/// </summary>
	public class CallCollect : CallBuildingsBase
	{
		public CallCollect()
		{
			command = "BuildingService/Collect";
		}
	}
}
