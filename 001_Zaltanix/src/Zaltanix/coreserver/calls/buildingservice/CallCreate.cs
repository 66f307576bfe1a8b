using Newtonsoft.Json;

namespace zaltanix.coreserver.calls.buildingservice
{
	/// <summary>
	/// Starts the construction of a building of a template, paid with resources.
	/// </summary>
	public class CallCreate : CallBuildingsBase
	{
		public CallCreate()
		{
			command = "BuildingService/Create";
		}

		[JsonIgnore]
		public string StaticId
		{
			set { AddParameter("staticId", value); }
		}
	}
}
