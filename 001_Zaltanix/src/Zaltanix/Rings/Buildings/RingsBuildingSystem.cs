/*
 * Adds Rings-specific building operations on top of the shared building system. Each operation
 * changes local state first, sends a matching server call, and handles the reply by confirming,
 * raising a sync error, or reporting analytics. Create runs the controller's create and applies
 * costs before the call. Move writes the new position before the call. CollectResources produces
 * and collects locally, then sends the collect call with the server timestamp. Economy digests use
 * negative amounts for spending and positive amounts for collection.
 */
using System;
using System.Collections.Generic;
using zaltanix;
using zaltanix.buildings;
using zaltanix.buildings.records;
using zaltanix.corebase;
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.buildingservice;
using Zaltanix.Rings.Calls.Building;
using Zaltanix.Rings.Config;
using zaltanix.corebase.user;
using Zaltanix.Core.Analytics;
using Assets.Zaltanix.Kongregate.Analytics.Collectors;
using Zenject;

namespace Zaltanix.Rings.Buildings
{
	public class RingsBuildingSystem : BuildingSystem
	{
		[Inject]
		public EconomyTransactionsCollector economyTransactionsCollector;

		[Inject]
		public KongregateRingsController kongregateController;

		private Action<string> OnCreateSucces;

		/// <summary>
		/// Overload without a position: it only logs an error and returns
		/// BuildingsInvalidOperation, and it leaves state unchanged.
		/// </summary>
		public int Create(string id, string templateId)
		{
			UnityEngine.Debug.LogError("Create requires a position parameter");
			return ErrorCodes.BuildingsInvalidOperation;
		}
		/// <summary>
		/// The new position is written locally and ErrorCodes.None is returned at once. The
		/// parameter OnCreateSucces hides the field of the same name and gets the id only if the
		/// model still holds newPosition when the reply arrives. A failed call raises a sync error
		/// without restoring the old position.
		/// </summary>
		public int Move(string id, int newPosition, Action<string> OnCreateSucces = null)
		{
			BuildingDynamicModel dynamicModel = (BuildingDynamicModel)this._buildingsController.buildings_data.get(id);
			dynamicModel.position = newPosition;
			CallRingsMoveBuilding callMove = _zenject.Resolve<CallRingsMoveBuilding>();
			callMove.id = id;
			callMove.position = newPosition;
			callMove.Time = this._buildingsController.time;
			callMove.Call((CallBase callObject) => 
			{
				// If the position changed between sending the call and the reply, the client is
				// out of step with the server, so a sync error is raised and no success callback
				// or tracking runs.
				if (dynamicModel.position != newPosition)
				{
					SendSyncErrorEvent();
					return;
				}

				if (OnCreateSucces != null)
				{
					OnCreateSucces(id);
				}

				TrackBuildEvents("MOVE", _buildingsController.lastOperation, id);
			}, (CallBase callObject) => 
			{
				SendSyncErrorEvent();
			});
			return ErrorCodes.None;
		}

		/// <summary>
		/// If the controller's local create fails, the method logs and returns that error code
		/// without sending any call. On success, costs are applied and the building is added before
		/// the call goes out. It returns lastOperation.errorCode at once, and the server outcome
		/// arrives only through the callbacks.
		/// </summary>
		public int Create(string templateId, int position, Action<string> OnCreateSucces = null, Action OnCreateFailure = null)
		{
			base.Update();
			this.OnCreateSucces = OnCreateSucces;

			string id = base.GetNewBuildingId(templateId);
			bool success = this._buildingsController.Create(id, templateId, true);
			// Kept in a local so the callbacks use this operation's record even if the
			// controller's lastOperation changes before the reply.
			BuildingOperationRecord lastOperation = this._buildingsController.lastOperation;
			if (!success)
			{
				UnityEngine.Debug.LogError("ERRO CODE " +lastOperation.errorCode);
				return lastOperation.errorCode;
			}
			base.ApplyResourceCosts(lastOperation);
			base.AddBuilding(id);

			CallRingsCreateBuilding callCreate = _zenject.Resolve<CallRingsCreateBuilding>();
			callCreate.templateId = templateId;
			callCreate.Id = id;
			callCreate.position = position;
			callCreate.Time = this._buildingsController.time;
			callCreate.Call((CallBase callObject) => 
			{
				// ValidateCreate compares local state with the server after the reply. When they
				// don't match, OnCreateFailure is used if given; otherwise a sync error is sent.
				// The same rule applies to the failure callback below.
				success = base.ValidateCreate(id, templateId);
				if (!success)
				{
					if(OnCreateFailure != null)
					{
						OnCreateFailure();
					}
					else
					{
						SendSyncErrorEvent();
					}
					return;
				}

				// Economy analytics run only when a success callback was given. TrackBuildEvents
				// runs either way.
				if(OnCreateSucces != null)
				{
					OnCreateSucces(id);

					// Any exception in the analytics block is caught and sent as a
					// BuildKongregateError event, so TrackBuildEvents still runs.
					try
					{
						if (lastOperation.resources != null)
						{
							if (lastOperation.resources.length > 0)
							{
								// Makes one negative digest per nonzero cost; amounts needs at
								// least as many entries as resources. totalSpentTech keeps the
								// "tech" amount. For example, costs of gold 100 and tech 20 give
								// digests -100 and -20 and the description "-20 tech". With no
								// tech cost the description reads "0 tech".
								bool resourceChanged = false;
								List<EconomyTransactionsCollector.resourceDigest> listDigest = new List<EconomyTransactionsCollector.resourceDigest>();
								int totalSpentTech = 0;
								for (int i = 0; i < lastOperation.resources.length; ++i)
								{
									if (lastOperation.amounts != null)
									{
										int amount = (int)lastOperation.amounts[i];

										if (amount != 0)
										{
											resourceChanged = true;

											string resourceName = (string)lastOperation.resources[i];
											if (resourceName == "tech")
											{
												totalSpentTech = amount;
											}

											//ставим минус т.к. тратим ресурсы на постройку
											var digest = economyTransactionsCollector.GetResourceDigest("resource", resourceName, -amount);
											listDigest.Add(digest);
										}
									}
								}
								// No event is sent when every amount is zero or amounts is null.
								if (resourceChanged)
								{
									Dictionary<string, object> sourseResources = economyTransactionsCollector.CollectEconomy("Create Building", "" + -totalSpentTech + " tech", 0, 0, economyTransactionsCollector.GetDigestList(listDigest), "Create Building");
									if (sourseResources != null)
									{
										kongregateController.API.Analytics.AddEvent("economy_transactions", sourseResources);
									}
								}
							}
						}
					}
					catch
					{
						_analyticsProvider.SendEvent(new ErrorEvent(
							"BuildKongregateError",
							ErrorEvent.ESeverity.ERROR, 
							"Error trying to send kongregate analytics with building " + templateId));
					}
				}

				TrackBuildEvents("CREATE", lastOperation, id);
			}, (CallBase callObject) => 
			{
				if (OnCreateFailure != null) {
					OnCreateFailure ();
				} else {
					SendSyncErrorEvent ();
				}
			});

			return lastOperation.errorCode;
		}

		/// <summary>
		/// Produces resources locally, using ProduceResources when produce_when_full is set and
		/// ProduceCombinedResources otherwise. It then collects them and returns the amount
		/// collected at once. The server call only drives tracking, analytics and error reporting,
		/// and it never changes the returned amount.
		/// </summary>
		public override int CollectResources(string id)
		{
			base.Update();

			BuildingDynamicModel dynamicModel = this._gameDynamicModel.GetBuilding(id);
			BuildingStaticModel staticModel = this._gameStaticModel.GetBuilding(dynamicModel.templateId);
			if (staticModel.produce_when_full)
			{
				this._buildingsController.ProduceResources(id);
			}
			else
			{
				this._buildingsController.ProduceCombinedResources(id);
			}
			int resourcesCollected = this._buildingsController.CollectResources(id);
			BuildingOperationRecord lastOperation = this._buildingsController.lastOperation;
			CallCollect callCollect = this._zenject.Resolve<CallCollect>();
			callCollect.Id = id;
			callCollect.Time = this._serverTime.GetServerTimestamp();
			callCollect.Call((CallBase callObject) => 
			{
				// Building tracking runs on every successful reply, even when nothing was
				// collected.
				TrackBuildingEvents(ResourceEvent.EType.COLLECTED, "Collect", staticModel.id, lastOperation);

				// Only the first produced resource is reported, and collected_tech is filled only
				// for gold. For example, 50 gold gives a +50 digest, the description "50 gold",
				// and 50 as CollectEconomy's fourth argument.
				if(resourcesCollected > 0)
				{
					bool resourceChanged = false;
					List<EconomyTransactionsCollector.resourceDigest> listDigest = new List<EconomyTransactionsCollector.resourceDigest>();

					string resourceName = staticModel.resource_produced[0];
					int collected_tech = 0;
					if (resourceName == "gold")
					{
						collected_tech = resourcesCollected;
					}
					//ставим плюс т.к. ресурсы прибавили
					var digest = economyTransactionsCollector.GetResourceDigest("resource", resourceName, resourcesCollected);
					listDigest.Add(digest);

					Dictionary<string, object> sourseResources = economyTransactionsCollector.CollectEconomy("Collect Resources", "" + resourcesCollected + " " + resourceName, 0, collected_tech, economyTransactionsCollector.GetDigestList(listDigest), "Collect Resources");
					if (sourseResources != null)
					{
						kongregateController.API.Analytics.AddEvent("economy_transactions", sourseResources);
					}
				}
			}, (CallBase callObject) => 
			{
				// On failure a CRITICAL error event naming the building, template and error code
				// is sent before the sync error.
				this._analyticsProvider.SendEvent(new ErrorEvent("BUILDING_COLLECT_FAILED", 
					ErrorEvent.ESeverity.CRITICAL, "Failed to collect resources from building " + id 
					+ "(" + dynamicModel.templateId + ") with error code " + callObject.errorCode));
				
				SendSyncErrorEvent ();
			});

			return resourcesCollected;
		}
	}
}
