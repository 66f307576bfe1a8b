/*
 * Sends boss server calls created by the call factory and reports the outcome through callbacks
 * and the message bus. Refresh only passes the server result on. Invoke first checks the boss can
 * be invoked, then sends the boss id with the current server timestamp. When the call succeeds it
 * refreshes warehouses, sends a negative economy digest for the summon cost to
 * kongregateController's analytics, and publishes an OnInvocationEvent. When the call fails it
 * publishes a SyncErrorEvent instead.
 */
using System;
using System.Collections.Generic;
using zaltanix;
using zaltanix.corebase;

using zaltanix.corebase.user;
using zaltanix.core.model.character;
using Zenject;
using zaltanix.coreserver;
using zaltanix.coreserver.controllers;
using zaltanix.coreserver.calls;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Messaging;
using Zaltanix.Rings.Config;
using Zaltanix.Rings.Player;
using Assets.Zaltanix.Kongregate.Analytics.Collectors;


namespace Zaltanix.Rings.Bosses
{
	public class BossesSystem
	{
		private CallFactory callsFactory;
		private ServerTimeController timeController;
		private RingsGameDynamicModel gameDynamicModel;
		private RingsGameStaticModel gameStaticModel;
		private UserController userModel;
		[Inject] private RingsCharacterFactory ringsCharacterFactory;
		private IMessageBus messageBus;
		[Inject]
		public EconomyTransactionsCollector economyTransactionsCollector;
		[Inject]
		public KongregateRingsController kongregateController;

		/// <summary>
		/// The static model comes in as an interface and is cast to RingsGameStaticModel, so any
		/// other bound type throws InvalidCastException. The dynamic model is the one bound with
		/// the "localplayer" id.
		/// </summary>
		[Inject]
		public BossesSystem(CallFactory callsFactory, ServerTimeController timeController, [Inject(Id = "localplayer")] RingsGameDynamicModel gameModel, IGameStaticModel gameStaticModel, UserController userModel, IMessageBus messageBus)
		{
			this.callsFactory = callsFactory;
			this.timeController = timeController;
			this.gameDynamicModel = gameModel;
			this.gameStaticModel = (RingsGameStaticModel)gameStaticModel;
			this.userModel = userModel;
			this.messageBus = messageBus;
		}

		/// <summary>
		/// Both callbacks may be null. The failure callback receives the call's errorCode.
		/// </summary>
		public void Refresh(Action onSuccess, Action<int> onFailure)
		{
			CallBossesRefresh callBossesRefresh = callsFactory.Create<CallBossesRefresh>();
			callBossesRefresh.Call((CallBase callObject) => {
				if (onSuccess != null) {
					onSuccess();
				}
			}, (CallBase callObject) => {
				if (onFailure != null) {
					onFailure(callObject.errorCode);
				}
			});
		}

		/// <summary>
		/// Holds what a spend left behind: for each item or resource, the amount remaining after
		/// the deduction.
		/// </summary>
		private class DataToCheck
		{
			internal string evolvedCharacterId;
			internal string baseCharacterId;
			internal Dictionary<string, int> resourcesSpent = new Dictionary<string, int>();
			internal Dictionary<Item, int> itemsSpent = new Dictionary<Item, int>();
		}

		/// <summary>
		/// Invoke treats ErrorCodes.CharacterNone as the result that lets the invocation go ahead.
		/// </summary>
		public int CanInvoke(string id)
		{
			return ErrorCodes.CharacterNone;
		}

		/// <summary>
		/// If CanInvoke returns anything other than CharacterNone, that code is returned and no
		/// call is sent. Otherwise the method returns CharacterNone as soon as the call is issued,
		/// and the real outcome arrives only through OnFinish.
		/// </summary>
		public int Invoke(string id, Action<bool> OnFinish = null)
		{
			int error = CanInvoke(id);
			if (error != ErrorCodes.CharacterNone) {
				return error;
			}

			CallBossInvoke callBossInvoke = this.callsFactory.Create<CallBossInvoke> ();
			callBossInvoke.BossId = id;
			callBossInvoke.Time = this.timeController.GetServerTimestamp ();
			callBossInvoke.Call ((CallBase callObject) => 
			{
				bool success = true;
				
				// This runs before the event is published, so handlers of OnInvocationEvent run
				// after the warehouse refresh.
				gameDynamicModel.RefreshWarehouses();
				if (!success) {
					SendSyncErrorEvent(callObject.errorCode);
					if(OnFinish != null)
					{
						OnFinish(false);
					}
					return ;
				}

				//Send analytics
				BossSummonInfoModel info = gameStaticModel.GetBossInfo(id);

				// Builds a one-entry digest with the summon cost negated. For example, an
				// amount_resource of 5 gives -5, and the description string becomes "-5 " followed
				// by the resource id.
				List<EconomyTransactionsCollector.resourceDigest> listDigest = new List<EconomyTransactionsCollector.resourceDigest>();

				//ставим минус т.к. ресурсы отапали
				EconomyTransactionsCollector.resourceDigest digest = economyTransactionsCollector.GetResourceDigest("boss_rune", info.id_resource, -info.amount_resource);
				listDigest.Add(digest);

				Dictionary<string, object> BossData = economyTransactionsCollector.CollectEconomy("Invoke boss", "" + -info.amount_resource + " " + info.id_resource, 0, 0, economyTransactionsCollector.GetDigestList(listDigest), "Invoke boss");
				// CollectEconomy can return null, and in that case no analytics event is added.
				if (BossData != null)
				{
					kongregateController.API.Analytics.AddEvent("economy_transactions", BossData);
				}

				messageBus.Notify(new OnInvocationEvent(id));
				if(OnFinish != null)
				{
					OnFinish(true);
				}

			}, (CallBase callObject) => {
				// On a server failure the event carries the call's error code, and then false is
				// reported.
				SendSyncErrorEvent(callObject.errorCode);
				if(OnFinish != null)
				{
					OnFinish(false);
				}
			});

			return ErrorCodes.CharacterNone;
		}
		
		private void SendSyncErrorEvent(int errorCode)
		{
			messageBus.Notify(new SyncErrorEvent (errorCode));
		}

		/// <summary>
		/// Deducts the invocation cost locally. For each evolution item template, it subtracts
		/// FragmentsToInvoke from the matching FRAGMENTS item; for example, 25 minus 10 records 15
		/// as remaining. It then spends each InvocationResources entry by the InvocationAmount
		/// value at the same index. An id that appears twice makes Dictionary.Add throw
		/// ArgumentException.
		/// </summary>
		private DataToCheck SpendResourcesToInvoke(string id)
		{
			DataToCheck resourcesToCheck = new DataToCheck ();

			RingsCharacterStaticModel characterStatic = (RingsCharacterStaticModel)gameStaticModel.GetCharacter (id);

			string[] evolutionItems = characterStatic.EvolutionItems;
			Inventory fragments = gameDynamicModel.inventoryWarehouse.Find ("FRAGMENTS");
			for (int i = 0; i < evolutionItems.Length; ++i) {
				Item material = fragments.GetitemByTemplate (evolutionItems [i]);
				int quantity = characterStatic.FragmentsToInvoke;
				material.Quantity -= quantity;
				resourcesToCheck.itemsSpent.Add (material, material.Quantity);
			}

			string[] resources = characterStatic.InvocationResources;
			int[] amount = characterStatic.InvocationAmount;
			for (int i = 0; i < resources.Length; ++i) { 
				string resourceId = resources [i];
				int resourceAmount = amount [i];
				userModel.SpendResource (resourceId, resourceAmount);
				resourcesToCheck.resourcesSpent.Add (resourceId, userModel.GetResourceAmount (resourceId));
			}

			return resourcesToCheck;
		}

		private bool ValidateInvoke(DataToCheck resourcesToCheck)
		{
			return true;
		}
	}
}
