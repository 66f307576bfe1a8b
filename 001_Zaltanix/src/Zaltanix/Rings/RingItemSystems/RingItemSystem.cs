/*
 * Sends ring improve and ring sell requests as server calls created by the CallFactory. Each
 * success reports an economy event to analytics and runs the caller's optional callback. Each
 * failure becomes a SyncErrorEvent on the message bus. Both methods return an error code at once:
 * ItemsNone once the call is sent, or ItemsInvalidInstanceId when a ring id is not in the ring
 * warehouse. The warehouse itself changes only after a sale succeeds.
 */
using System;
using System.Collections.Generic;
using Zaltanix.Kernel;
using zaltanix;
using zaltanix.coreserver.calls;
using Zenject;
using Zaltanix.Rings.Calls;
using zaltanix.corebase;
using zaltanix.corebase.user;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Rings.Items;
using zaltanix.coreserver.controllers;
using Assets.Zaltanix.Kongregate.Analytics.Collectors;
namespace Zaltanix.Rings.RingItemSystems
{
	public class RingItemSystem
	{

		[Inject] private IGameStaticModel       gameStaticModel;
		[Inject(Id="localplayer")] private IGameDynamicModel      gameDynamicModel;
		[Inject(Id="localplayer")] public UserModel player;
		[Inject] private IWarehouse<ItemRing> itemRingWarehouse;
		[Inject] private IWarehouse<Inventory>  inventoryWarehouse;
		[Inject] private IMessageBusGlobalSubscriber messageBus;
		[Inject] private ServerTimeController serverTime;
		[Inject] private CallFactory _callFactory;

		[Inject]
		public EconomyTransactionsCollector economyTransactionsCollector;
		[Inject]
		public KongregateRingsController kongregateController;

		public RingItemSystem () : base()
		{
		}

		/// <summary>
		/// Only the ring id goes to the server; the cost is read locally just to label the
		/// analytics event.
		/// </summary>
		public int ImproveRing (string ringId, Inventory resourcesInventory, Action<bool> callback = null)
		{
			ItemRing ring = itemRingWarehouse.Find(ringId);

			if (ring == null){
				return ErrorCodes.ItemsInvalidInstanceId;
			}

			string currency = ring.Template.crafting_currency;
			
			int cost = ring.Template.crafting_cost;
			
			int now = serverTime.GetServerTimestamp();

			ItemRingImproveCall call = _callFactory.Create<ItemRingImproveCall>();

			// The cost is negated so analytics records it as spending; a cost of 150 becomes -150
			// and the label "-150 gold".
			int goldCost = ring.GetCurrenImprovingCostValue() * - 1;

			call.Time = now;
			call.RingID = ringId;
			call.Call(
				(CallBase callObject) => {

					Dictionary<string,object> analyticsEvent = economyTransactionsCollector.CollectEconomy("Improve Ring", goldCost+" gold", 0, goldCost, null, "Improve Ring");
					if(analyticsEvent != null){
						kongregateController.API.Analytics.AddEvent("economy_transactions", analyticsEvent);
					}

					if (callback != null) {
						// The callback receives the call's Improved flag rather than a fixed true.
						callback(call.Improved);
					}
				},
				(CallBase callObject) => {
					SendSyncErrorEvent(callObject.errorCode);
				}
			);

			return ErrorCodes.ItemsNone;
		}
		
		
		/// <summary>
		/// Every id is checked before anything is sent; one unknown id returns an error with no
		/// call made and nothing unregistered.
		/// </summary>
		public int SellRing (List<string> ringIds, Inventory resourcesInventory, Action onSellCompletedcallback = null)
		{
			int goldEarned = 0;

			List<EconomyTransactionsCollector.resourceDigest> resourcesDigest = new List<EconomyTransactionsCollector.resourceDigest>();
			foreach (string ringId in ringIds) {
				ItemRing ring = itemRingWarehouse.Find(ringId);

				if (ring == null){
					return ErrorCodes.ItemsInvalidInstanceId;
				}

				// Gold is summed from template sell prices; two rings priced 40 and 60 give 100.
				goldEarned += ring.Template.SellPrice;

				// Each sold ring is recorded as a quantity change of -1 under its template id.
				EconomyTransactionsCollector.resourceDigest item = economyTransactionsCollector.GetResourceDigest("ring",ring.Template.id,-1);
				resourcesDigest.Add(item);
			}

			int now = serverTime.GetServerTimestamp();
			
			SellRingCall call = _callFactory.Create<SellRingCall>();
				call.Time = now;
				call.RingIDs = ringIds.ToArray();
				call.InventoryId = resourcesInventory.Id;
				call.Call(
					(CallBase callObject) => {
					// Rings leave the local warehouse only after the server confirms the sale.
					ringIds.ForEach(itemRingWarehouse.Unregister);

					Dictionary<string,object> analyticsEvent = economyTransactionsCollector.CollectEconomy("Sell Rings", goldEarned+" gold", 0, goldEarned, economyTransactionsCollector.GetDigestList(resourcesDigest), "Sell Rings");
					if(analyticsEvent != null){
						kongregateController.API.Analytics.AddEvent("economy_transactions", analyticsEvent);
					}

					if (onSellCompletedcallback != null) {
						onSellCompletedcallback();
					}
					},
					(CallBase callObject) => {
						SendSyncErrorEvent(callObject.errorCode);
					}
				);

			return ErrorCodes.ItemsNone;
		}


        /// <summary>
        /// Forwards a failed call's error code to subscribers of the global message bus.
        /// </summary>
        private void SendSyncErrorEvent(int errorCode)
        {
            messageBus.Notify(new SyncErrorEvent(errorCode));
        }
	}
}
