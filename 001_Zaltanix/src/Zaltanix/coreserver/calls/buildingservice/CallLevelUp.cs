namespace zaltanix.coreserver.calls.buildingservice
{
	/// <summary>
	/// Starts the upgrade of a building to its next level, paid with resources.
	/// </summary>
	public class CallLevelUp : CallBuildingsBase
	{
		public CallLevelUp()
		{
			command = "BuildingService/LevelUp";
		}
	}
}
