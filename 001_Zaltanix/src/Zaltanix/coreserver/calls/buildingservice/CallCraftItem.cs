using Newtonsoft.Json;

namespace zaltanix.coreserver.calls.buildingservice
{
	/// <summary>
	/// Crafts a quantity of an item of a template into an inventory, paid with the template's crafting materials and
	/// currency.
	/// </summary>
	public class CallCraftItem : CallBuildingsBase
	{
		public CallCraftItem()
		{
			command = "BuildingService/CraftItem";
		}

		[JsonIgnore]
		public string StaticItemId
		{
			set { AddParameter("staticItemId", value); }
		}

		[JsonIgnore]
		public string DynamicItemId
		{
			set { AddParameter("dynamicItemId", value); }
		}

		[JsonIgnore]
		public string TargetInventory
		{
			set { AddParameter("targetInventory", value); }
		}

		[JsonIgnore]
		public int Quantity
		{
			set { AddParameter("quantity", value.ToString()); }
		}
	}
}
