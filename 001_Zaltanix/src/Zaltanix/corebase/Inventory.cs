using System.Collections.Generic;
using Zaltanix.Core.Game.Base.Warehouses;

namespace zaltanix.corebase
{
	/// <summary>
	/// An inventory of the player: slots that hold items. Its data keeps the id of the item in each slot, the items
	/// themselves are in the items warehouse. Each slot takes the items of one category.
	/// </summary>
	public abstract class Inventory
	{
		protected IWarehouse<Item> itemsWarehouse;

		protected IGameDynamicModel gameDynamicModel;

		public InventoryStaticModel Template { get; set; }

		public InventoryDynamicModel Data { get; set; }

		public ItemCategory[] CategoriesAllowed { get; set; }

		public string Id
		{
			get { return Data.id; }
		}

		public string TemplateId
		{
			get { return Data.templateId; }
		}

		public int Size
		{
			get { return Template.size[Template.size.Length - 1]; }
		}

		public abstract void Init(InventoryStaticModel template, InventoryDynamicModel data, IWarehouse<Item> itemsWarehouse, IGameDynamicModel gameDynamicModel);

		public List<Item> GetItems()
		{
			List<InventoryDynamicModel.Slot> slots = new List<InventoryDynamicModel.Slot>(Data.slots);
			slots.Sort((a, b) => a.position.CompareTo(b.position));
			List<Item> items = new List<Item>();
			foreach (InventoryDynamicModel.Slot slot in slots)
			{
				Item item = itemsWarehouse.Find(slot.item);
				if (item != null)
					items.Add(item);
			}
			return items;
		}

		public Item GetitemByTemplate(string templateId)
		{
			return GetItems().Find(item => item.TemplateId == templateId);
		}

		public Item GetItemBySlotPosition(int position)
		{
			InventoryDynamicModel.Slot slot = Data.GetSlotByPosition(position);
			return slot == null ? null : itemsWarehouse.Find(slot.item);
		}

		public int GetSlotPostion(Item item)
		{
			InventoryDynamicModel.Slot slot = Data.GetSlotByItemId(item.Id);
			return slot == null ? -1 : slot.position;
		}

		public bool IsValidSlot(int position, Item item)
		{
			if (position < 0 || position >= Size)
				return false;
			if (CategoriesAllowed == null || position >= CategoriesAllowed.Length || CategoriesAllowed[position] == null)
				return true;
			return item.Categories != null && System.Array.IndexOf(item.Categories, CategoriesAllowed[position]) >= 0;
		}

		// An item already in the inventory stacks in its slot; a new one needs a free slot of its category.
		public bool CanStoreItem(Item item)
		{
			return GetSlotPostion(item) >= 0 || FreeSlotFor(item) >= 0;
		}

		public void AddItem(Item item)
		{
			if (GetSlotPostion(item) >= 0)
				return;
			int position = FreeSlotFor(item);
			if (position < 0)
				return;
			InventoryDynamicModel.Slot slot = new InventoryDynamicModel.Slot();
			slot.position = position;
			slot.item = item.Id;
			Data.slots.Add(slot);
		}

		public void Remove(Item item)
		{
			Data.slots.RemoveAll(slot => slot.item == item.Id);
		}

		private int FreeSlotFor(Item item)
		{
			for (int i = 0; i < Size; i++)
			{
				if (Data.GetSlotByPosition(i) == null && IsValidSlot(i, item))
					return i;
			}
			return -1;
		}
	}
}
