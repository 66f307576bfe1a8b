using Newtonsoft.Json;

namespace zaltanix.coreserver.calls.buildingservice
{
	/// <summary>
	/// Creates a building of a template already built, paid with premium currency.
	/// </summary>
	public class CallCreateInstantly : CallBuildingsBase
	{
		public CallCreateInstantly()
		{
			command = "BuildingService/CreateInstantly";
		}

		[JsonIgnore]
		public string StaticId
		{
			set { AddParameter("staticId", value); }
		}
	}
}
