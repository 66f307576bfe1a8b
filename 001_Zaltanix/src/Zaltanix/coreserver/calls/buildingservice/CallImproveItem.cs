using Newtonsoft.Json;

namespace zaltanix.coreserver.calls.buildingservice
{
	/// <summary>
	/// Raises an item one level, paid with its template's crafting materials.
	/// </summary>
	public class CallImproveItem : CallBuildingsBase
	{
		public CallImproveItem()
		{
			command = "BuildingService/ImproveItem";
		}

		[JsonIgnore]
		public string DynamicItemId
		{
			set { AddParameter("dynamicItemId", value); }
		}
	}
}
