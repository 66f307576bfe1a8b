using System.Collections.Generic;
using Newtonsoft.Json;

namespace zaltanix.corebase
{
	/// <summary>
	/// A player's inventory: which item is in which slot.
	/// </summary>
	public class InventoryDynamicModel
	{
		public class Slot
		{
			[JsonProperty]
			public int position;
			[JsonProperty]
			public string item;
		}

		[JsonProperty]
		public string id;
		[JsonProperty]
		public string templateId;
		[JsonProperty]
		public List<Slot> slots = new List<Slot>();

		public Slot GetSlotByItemId(string itemId)
		{
			return slots.Find(slot => slot.item == itemId);
		}

		public Slot GetSlotByPosition(int position)
		{
			return slots.Find(slot => slot.position == position);
		}
	}
}
