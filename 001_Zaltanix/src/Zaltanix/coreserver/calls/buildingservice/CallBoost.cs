namespace zaltanix.coreserver.calls.buildingservice
{
	/// <summary>
	/// Boosts a building's production for a while, paid with premium currency.
	/// </summary>
	public class CallBoost : CallBuildingsBase
	{
		public CallBoost()
		{
			command = "BuildingService/Boost";
		}
	}
}
