using System;
using zaltanix.coreserver.calls.inventoryService;
using zaltanix.coreserver.controllers;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Core.Game.Utils;
using Zaltanix.Kernel;
using Zenject;

namespace zaltanix.corebase
{
	/// <summary>
	/// Crafts items and moves them between inventory slots. The operation is made on the local data at once and sent
	/// to the server; when the server refuses it, a sync error event makes the game take the server's data again. How
	/// a craft is checked and paid is the game's (doCraftItem).
	/// </summary>
	public abstract class ItemSystem
	{
		[Inject]
		private IGameStaticModel gameStaticModel;

		[Inject(Id = "localplayer")]
		private IGameDynamicModel gameDynamicModel;

		[Inject]
		private IWarehouse<Item> itemWarehouse;

		[Inject]
		private IWarehouse<Inventory> inventoryWarehouse;

		[Inject]
		private DiContainer container;

		[Inject]
		private ServerTimeController serverTime;

		[Inject]
		private IMessageBusGlobalSubscriber messageBus;

		// An item of a template the inventory already holds is crafted onto it; otherwise a new item is made.
		public int CraftItem(string templateId, Inventory inventory, Action<bool> onFinish = null, int quantity = 1)
		{
			Item current = inventory.GetitemByTemplate(templateId);
			string itemId = current != null ? current.Id : RandomIdGenerator.GenerateNewId();
			int result = doCraftItem(itemId, templateId, inventory, onFinish, quantity);
			if (result == ErrorCodes.ItemsNone)
			{
				Item crafted = itemWarehouse.Find(itemId);
				if (crafted != null)
					crafted.Quantity += quantity;
			}
			return result;
		}

		public abstract int doCraftItem(string itemId, string templateId, Inventory resourcesInventory, Action<bool> OnFinish = null, int quantity = 1);

		// The item of that id, or a new one of that template (none of it yet), registered in the player's data and
		// in the items warehouse.
		protected Item FinItemValidInstance(string itemId, string templateId, Item item)
		{
			if (item != null)
				return item;
			item = itemWarehouse.Find(itemId);
			if (item != null)
				return item;
			ItemStaticModel template = gameStaticModel.GetItem(templateId);
			if (template == null)
				return null;
			ItemDynamicModel data = container.Resolve<ItemDynamicModel>();
			data.id = itemId;
			data.templateId = templateId;
			item = container.Resolve<Item>();
			item.Init(template, data);
			gameDynamicModel.SetItem(itemId, data);
			itemWarehouse.RegisterAndResolve(itemId, item);
			return item;
		}

		// Moves the item in a slot to another slot (of the same inventory or another); an item already there takes
		// the place the first one left.
		public int Move(string sourceInventoryId, int sourcePosition, string targetInventoryId, int targetPosition)
		{
			Inventory source = inventoryWarehouse.Find(sourceInventoryId);
			Inventory target = inventoryWarehouse.Find(targetInventoryId);
			if (source == null || target == null)
				return ErrorCodes.ItemsInvalidInstanceId;
			InventoryDynamicModel.Slot moved = source.Data.GetSlotByPosition(sourcePosition);
			if (moved == null || targetPosition < 0 || targetPosition >= target.Size)
				return ErrorCodes.ItemsInvalidOperation;
			InventoryDynamicModel.Slot replaced = target.Data.GetSlotByPosition(targetPosition);
			source.Data.slots.Remove(moved);
			if (replaced != null && replaced != moved)
			{
				target.Data.slots.Remove(replaced);
				replaced.position = sourcePosition;
				source.Data.slots.Add(replaced);
			}
			moved.position = targetPosition;
			target.Data.slots.Add(moved);

			CallMove call = container.Resolve<CallMove>();
			call.Time = serverTime.GetServerTimestamp();
			call.SourceInventory = sourceInventoryId;
			call.SourcePosition = sourcePosition;
			call.TargetInventory = targetInventoryId;
			call.TargetPosition = targetPosition;
			call.Call(callObject => { }, callObject => SendSyncErrorEvent(callObject.errorCode));
			return ErrorCodes.ItemsNone;
		}

		protected void SendSyncErrorEvent(int errorCode)
		{
			messageBus.Notify(new SyncErrorEvent(errorCode));
		}
	}
}
