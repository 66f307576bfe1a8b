namespace zaltanix.coreserver.calls.buildingservice
{
	/// <summary>
	/// Stores what a building has produced since its last production.
	/// </summary>
	public class CallProduce : CallBuildingsBase
	{
		public CallProduce()
		{
			command = "BuildingService/Produce";
		}
	}
}
