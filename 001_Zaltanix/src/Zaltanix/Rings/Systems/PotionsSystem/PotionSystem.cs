/*
 * Sends a request to consume a given quantity of one potion for a character, passing the server
 * result to optional callbacks.
 */
using System;
using Zaltanix.Kernel;
using Zaltanix.Rings.Calls;
using Zaltanix.Core.Game.Base.Warehouses;
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.controllers;
using Zenject;

namespace Zaltanix.Rings.Systems.PotionsSystem
{
	public class PotionSystem
	{
		[Inject]	private IGameStaticModel       gameStaticModel;
		[Inject(Id="localplayer")]	private IGameDynamicModel      gameDynamicModel;
		[Inject(Id="localplayer")]	public UserModel player;
		[Inject]	private IWarehouse<Item>       itemWarehouse;
		[Inject]	private IWarehouse<Inventory>  inventoryWarehouse;
		[Inject]	private IMessageBusGlobalSubscriber messageBus;
		
		[Inject]	private ServerTimeController serverTime;
		
		[Inject]	private CallFactory _callFactory;

		public PotionSystem() : base()
		{
		}

		/// <summary>
		/// An unknown potion id makes this return without sending a call or invoking either
		/// callback, so the caller gets no signal in that case.
		/// </summary>
		public void ConsumePotion (string CharacterId, string PotionID, int QuantityToConsume, Action OnSucces, System.Action<int> OnError)
		{	
			Item potionDynamic = itemWarehouse.Find(PotionID);
			
			if (potionDynamic == null){
				return;
			}

			string currency = potionDynamic.Template.crafting_currency;
			int cost = potionDynamic.Template.crafting_cost;
			
			int now = serverTime.GetServerTimestamp();

			// All request fields are set before Call; QuantityToConsume is sent as given, with no
			// local check against stock.
			ConsumePotionsCall call = _callFactory.Create<ConsumePotionsCall>();
				call.Time = now;
				call.CharacterId = CharacterId;
				call.PotionID = PotionID;
				call.QuantityToConsume = QuantityToConsume;
				call.Call(
					(CallBase callObject) => {
						if (OnSucces != null) {
							OnSucces();
						}
					},
					(CallBase callObject) => {
						if (OnError != null) {
							// The error code is read from the call that was sent.
							OnError(call.errorCode);
						}
					}
				);
		}
	}
}
