using Newtonsoft.Json;

namespace zaltanix.corebase
{
	/// <summary>
	/// A kind of inventory: its number of slots (by level, the last being the most) and the item category of each
	/// group of slots.
	/// </summary>
	public class InventoryStaticModel
	{
		[JsonProperty]
		public readonly string id;
		[JsonProperty]
		public readonly int[] size;
		[JsonProperty]
		public readonly string[] slot_groups;
	}
}
