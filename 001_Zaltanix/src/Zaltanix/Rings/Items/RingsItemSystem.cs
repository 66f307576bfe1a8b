/*
 * Improves and crafts items against a resources inventory. Both operations check every
 * precondition before changing anything, so an early error code leaves state untouched. They then
 * change local state at once (subtract materials, level up or add the item) and only afterwards
 * send the server call. The returned code reports only local validation. The server outcome
 * arrives through the callback, which on success is followed by an economy analytics event and on
 * failure by a sync error event.
 */
using Zaltanix.Core.Game.Base.Warehouses;
using zaltanix.corebase;
using zaltanix.coreserver.controllers;
using System;
using Zaltanix.Kernel;
using Zaltanix.Lang;
using zaltanix.corebase.user;
using System.Collections.Generic;
using Assets.Zaltanix.Kongregate.Analytics.Collectors;
using Zenject;

namespace Zaltanix.Rings.Items
{
    public class RingsItemSystem : ItemSystem
    {
        [Inject] private IGameStaticModel _gameStaticModel;
        [Inject(Id = "localplayer")] private IGameDynamicModel _gameDynamicModel;
        [Inject] private IWarehouse<Item> _itemWarehouse;
        [Inject] private IWarehouse<Inventory> _inventoryWarehouse;
        [Inject] private DiContainer _zenject;
        [Inject] private ServerTimeController _serverTime;
        [Inject] public EconomyTransactionsCollector economyTransactionsCollector;
        [Inject] public KongregateRingsController kongregateController;
        [Inject] private IMessageBusGlobalSubscriber _messageBus;
        [Inject] private UserController userController;

        /// <summary>
        /// Levels up an item by spending the crafting materials for one level. It returns ItemsNone
        /// as soon as the request is sent, before the server answers.
        /// </summary>
        public int ImproveItemWithKongregate(string itemId, Inventory resourcesInventory, Action<bool> callback = null)
        {
            Item item = _itemWarehouse.Find(itemId);
            if (item == null)
                return zaltanix.ErrorCodes.ItemsInvalidInstanceId;


            string[] craftingMaterialsTemplates = item.Template.CraftingMaterials;
            int[] craftingMaterialsAmount = item.Template.CraftingAmount;


            //get crafting info
            //check if not craftable
            if (craftingMaterialsTemplates[0].ToLower().Contains("none"))
            {
                return zaltanix.ErrorCodes.ItemsInvalidOperation;
            }

            // Validates every material first, so no quantity is subtracted unless all of them
            // suffice.
            for (int i = 0; i < craftingMaterialsTemplates.Length; i++)
            {
                Item resource = resourcesInventory.GetitemByTemplate(craftingMaterialsTemplates[i]);
                if (resource == null)
                {
                    return zaltanix.ErrorCodes.ItemsSourceItemNotFound;
                }
                if (resource.Quantity < craftingMaterialsAmount[i])
                {
                    return zaltanix.ErrorCodes.ItemsCraftingInsufficientItems;
                }
            }

            // substract resources
            Dictionary<string, int> itemsQuantity = new Dictionary<string, int>();
            // Materials are read again by template and reduced. A material that reaches zero stays
            // in the inventory here, unlike in doCraftItem.
            for (int i = 0; i < craftingMaterialsTemplates.Length; i++)
            {
                Item resource = resourcesInventory.GetitemByTemplate(craftingMaterialsTemplates[i]);
                int subamount = craftingMaterialsAmount[i];
                resource.Quantity -= subamount;
                itemsQuantity.Add(resource.Id, resource.Quantity);
            }

            // The level rises locally before the server confirms.
            item.LevelUp();

            int time = _serverTime.GetServerTimestamp();
            var callCraft = _zenject.Resolve<zaltanix.coreserver.calls.buildingservice.CallImproveItem>();
            callCraft.Time = time;
            callCraft.DynamicItemId = itemId;
            callCraft.Call(callObject =>
            {
                // The caller is told of success before the analytics event is built. Every spent
                // material is logged with type "essence".
                if (callback != null)
                    callback.Invoke(true);
                List<EconomyTransactionsCollector.resourceDigest> resourcesSpent = new List<EconomyTransactionsCollector.resourceDigest>();

                for (int i = 0; i < craftingMaterialsTemplates.Length; i++)
                {

                    EconomyTransactionsCollector.resourceDigest resourceDigest = economyTransactionsCollector.GetResourceDigest("essence", craftingMaterialsTemplates[i], craftingMaterialsAmount[i]);
                    resourcesSpent.Add(resourceDigest);
                }

                Dictionary<string, object> itemCraftPurchaseCollector = economyTransactionsCollector.CollectEconomy("Improve Item",
                    "+1 level item " + itemId,
                    0,
                    0,
                    economyTransactionsCollector.GetDigestList(resourcesSpent),
                    "Improve Item " + itemId);

                if (itemCraftPurchaseCollector != null)
                    kongregateController.API.Analytics.AddEvent("economy_transactions", itemCraftPurchaseCollector);
            },
            callObject =>
            {
                if (callback != null)
                    callback.Invoke(false);
                SendSyncErrorEvent(callObject.errorCode);
            });
            return zaltanix.ErrorCodes.ItemsNone;
        }

        /// <summary>
        /// Crafts quantity copies of an item, charging its crafting currency and its materials,
        /// both scaled by quantity. Example: a crafting cost of 5 and quantity 3 need at least 15
        /// of the currency.
        /// </summary>
        public override int doCraftItem(string itemId, string templateId, Inventory resourcesInventory, Action<Boolean> OnFinish = null, int quantity = 1)
        {

            Item item = null;
            item = FinItemValidInstance(itemId, templateId, item);

            if (item == null)
            {
				return zaltanix.ErrorCodes.ItemsInvalidInstanceId;
            }           
            
            //check energy
            int ownedEnergy = userController.GetResourceAmount(item.GetCraftingCurrency());
            //check crafting cost in energy 
            if (ownedEnergy < item.GetCraftingCost() * quantity)
            {
				return zaltanix.ErrorCodes.ItemsCraftingNotEnoughResources;
            }
            
            string[] craftingMaterialsTemplates = item.Template.CraftingMaterials;
            int[] craftingMaterialsAmount = item.Template.CraftingAmount;

            //get crafting info
            //check if not craftable
            if (craftingMaterialsTemplates[0].ToLower().Contains("none"))
            {
                return zaltanix.ErrorCodes.ItemsInvalidOperation;
            }

            bool freesSlot = false;
            for (int i = 0; i < craftingMaterialsTemplates.Length; i++)
            {
                Item resource = resourcesInventory.GetitemByTemplate(craftingMaterialsTemplates[i]);
                if (resource == null)
                {
                    return zaltanix.ErrorCodes.ItemsSourceItemNotFound;
                }
                if (resource.Quantity < craftingMaterialsAmount[i] * quantity)
                {
                    return zaltanix.ErrorCodes.ItemsCraftingInsufficientItems;
                }
                // If a material would be used up exactly, its slot is freed by the removal below.
                // That counts as room for the result, so the CanStoreItem check is skipped.
                if (resource.Quantity == craftingMaterialsAmount[i] * quantity)
                {
                    freesSlot = true;
                }
            }

            if (!freesSlot && !resourcesInventory.CanStoreItem(item))
            {
                return zaltanix.ErrorCodes.ItemsInvalidOperation;
            }

            // substract energy
            int craftingCost = item.GetCraftingCost() * quantity;
            // The currency is charged locally before the server is called. It is added as a
            // negative amount.
            userController.AddResourceAmount(item.GetCraftingCurrency(), -craftingCost);
            int maxEnergy = userController.GetResourceAmount(item.GetCraftingCurrency());		
 
            // substract resources
            Dictionary<string, int> itemsQuantity = new Dictionary<string, int>();
            for (int i = 0; i < craftingMaterialsTemplates.Length; i++)
            {
                Item resource = resourcesInventory.GetitemByTemplate(
                    craftingMaterialsTemplates[i]);
                int subamount = craftingMaterialsAmount[i] * quantity;
                resource.Quantity -= subamount;
                // Emptied materials are taken out of the inventory, which can free the slot that
                // lets the crafted item be stored below.
                if (resource.Quantity == 0)
                {
                    resourcesInventory.Remove(resource);
                }
                itemsQuantity.Add(resource.Id, resource.Quantity);
            }

            //start crafting process
            if (resourcesInventory.CanStoreItem(item))
            {
                resourcesInventory.AddItem(item);
            }

            int pos = resourcesInventory.GetSlotPostion(item);

            // send to server the craft command
            int time = _serverTime.GetServerTimestamp();
            var callCraft = _zenject.Resolve<zaltanix.coreserver.calls.buildingservice.CallCraftItem>();
            callCraft.Time = time;
            callCraft.StaticItemId = item.TemplateId;
            callCraft.DynamicItemId = item.Id;
            callCraft.TargetInventory = resourcesInventory.Id;
            callCraft.Quantity = quantity;
            callCraft.Call(
                callObject =>
                {
                    if (OnFinish != null)
                        OnFinish.Invoke(true);

                        List<EconomyTransactionsCollector.resourceDigest> resourcesSpent = new List<EconomyTransactionsCollector.resourceDigest>();
                        // The resource type starts as "material" and switches to "essence" once
                        // any material name contains it, and stays switched. Example: materials
                        // "ore" then "essence_fire" log ore as material, the essence and the
                        // crafted item as essence.
                        string typeResource = "material";
                        for (int i = 0; i < craftingMaterialsTemplates.Length; i++)
                        {
                            if (craftingMaterialsTemplates[i].ToLower().Contains("essence"))
                                typeResource = "essence";
                                

                            EconomyTransactionsCollector.resourceDigest resourceDigest = economyTransactionsCollector.GetResourceDigest(typeResource, craftingMaterialsTemplates[i], craftingMaterialsAmount[i] * quantity);
                            resourcesSpent.Add(resourceDigest); 
                        }

                        // The crafted item is logged too, using the type left after the loop.
                        resourcesSpent.Add(economyTransactionsCollector.GetResourceDigest(typeResource, item.TemplateId, quantity));

                    Dictionary<string, object> itemCraftPurchaseCollector = economyTransactionsCollector.CollectEconomy("Craft " + typeResource,
                            "+1 level " + typeResource + " " + item.TemplateId, 
                            0, 
                            0, 
                            economyTransactionsCollector.GetDigestList(resourcesSpent),
                            "Improve "+ typeResource +" " + item.TemplateId);

                        if (itemCraftPurchaseCollector != null)
                            kongregateController.API.Analytics.AddEvent("economy_transactions",itemCraftPurchaseCollector);
                },
                callObject =>
                {
                    // On failure the sync error is sent before the caller hears false, the reverse
                    // of ImproveItemWithKongregate.
                    SendSyncErrorEvent(callObject.errorCode);
                    if (OnFinish != null)
                        OnFinish.Invoke(false);
                }
            );
            return zaltanix.ErrorCodes.ItemsNone;
        }
    }
}
