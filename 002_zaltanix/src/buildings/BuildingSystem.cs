/*
 * Keeps the player's buildings in step between a local building simulation and the game server,
 * and reports what each building action cost or earned. Each public action first copies the server
 * time and the user's resource amounts into the controller, then lets the controller perform the
 * action locally and record it in its last operation record. On success the recorded costs or
 * rewards are applied to the user's resources and a matching server call is resolved from the
 * container. When that call succeeds, the dynamic model is checked against the expected new state
 * and analytics events are sent; a failed call sends an error event instead. Instant actions also
 * add the operation's experience points straight away.
 */
using Zaltanix.Core.Analytics;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Core.Game.Utils;
using zaltanix.buildings;
using zaltanix.buildings.records;
using Zaltanix.Kernel;
using zaltanix.core.model.character;
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.buildingservice;
using zaltanix.coreserver.calls.user;
using zaltanix.coreserver.controllers;
using haxe.root;
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace zaltanix.buildings
{
    public class BuildingSystem
	{
        [Inject]
        protected BuildingsController _buildingsController;

        [Inject]
        protected IWarehouse<Building> _buildingWarehouse;

		[Inject]
		protected IWarehouse<Character> _charactersWarehouse;

        [Inject]
        protected IGameStaticModel _gameStaticModel;

        /// <summary>
        /// Dynamic model of the local player; the Validate methods read it after each server call
        /// to confirm the expected building state.
        /// </summary>
        [Inject(Id = "localplayer")]
        protected IGameDynamicModel _gameDynamicModel;

        [Inject]
        protected DiContainer _zenject;

        [Inject]
        protected IMessageBusGlobalSubscriber _messageBus;

        [Inject]
        protected IAnalyticsProvider _analyticsProvider;

        [Inject]
        protected UserController _userController;

        [Inject]
        protected ServerTimeController _serverTime;

        [Inject]
        protected GameSettings _gameSettings;

        /// <summary>
        /// Building objects resolved from the warehouse; Init rebuilds the list from the dynamic
        /// model, and AddBuilding appends each newly created building.
        /// </summary>
        public List<Building> buildings = new List<Building>();

        private Character _user = null;

        /// <summary>
        /// Looked up lazily from the character warehouse by the main character's id and cached once
        /// found; a null result is not cached, so the lookup runs again on the next access.
        /// </summary>
        protected Character user{
			get{
				if (_user == null) {
					_user = _charactersWarehouse.Find (_gameDynamicModel.GetMainCharacter().id);
				}
				return _user;
			}
		}


		/// <summary>
		/// Must run before any other action: it clears the controller, loads every building
		/// template by id, passes the current building data, and seeds the controller's resource
		/// table.
		/// </summary>
		public void Init ()
		{
			_buildingsController.Clear ();

			foreach (string templateId in _gameStaticModel.Buildings) {
				BuildingStaticModel staticModel = _gameStaticModel.GetBuilding (templateId);

				_buildingsController.buildings_templates.set (templateId, staticModel);
			}

			BuildingDynamicModel[] dynamicBuildings = _gameDynamicModel.GetBuildingsArray ();
			// The controller takes its data as a haxe.root.Array, so the dynamic models are
			// wrapped before SetData.
			haxe.root.Array buildingArray = new haxe.root.Array(dynamicBuildings);
			_buildingsController.SetData(buildingArray);
			// Cleared first so that calling Init again does not leave duplicate entries.
			this.buildings.Clear ();
			foreach(BuildingDynamicModel building in dynamicBuildings){
				Building vbuilding = _buildingWarehouse.Find(building.id);
				this.buildings.Add(vbuilding);
			}

			haxe.root.Array resources = new haxe.root.Array(_gameStaticModel.GetResourcesArray());
			_buildingsController.resources.InitWithArray(resources);
		}

		/// <summary>
		/// Never returns less than the resource's static minimum; for example, a computed capacity
		/// of 500 with a min_warehouse_capacity of 1000 gives 1000.
		/// </summary>
		public int GetMaxCapacity (string resourceName)
		{
			int capacity = this._buildingsController.CalculateMaxCapacity (resourceName);
			return Mathf.Max (capacity, this._gameStaticModel.GetResource (resourceName).min_warehouse_capacity);
		}

		/// <summary>
		/// Returns the controller's error code, so a failed local create stops here without
		/// spending resources or contacting the server. Main building ids use their own server
		/// call.
		/// </summary>
		public int Create (string id, string templateId, bool spendResources = true)
		{
			// Brings time and resources up to date so that the controller judges the action with
			// current values.
			Update ();

			bool success = _buildingsController.Create (id, templateId, spendResources);

			// Kept in a local so the callbacks below report this operation's record even if the
			// controller later records another one.
			BuildingOperationRecord lastOperation = _buildingsController.lastOperation;
			if (!success) {
				return lastOperation.errorCode;
			}

			if (spendResources) {
				ApplyResourceCosts (lastOperation);
			}

			// Registers the new building in the dynamic model, the warehouse and the list, before
			// the server call is made.
			AddBuilding (id);

			// GetNewBuildingId hands out main_building_id as the id for the main building
			// template, so that id selects the main building call, which sends only the time.
			if (id == _buildingsController.main_building_id) {
                CallCreateMainBuilding call = _zenject.Resolve<CallCreateMainBuilding> ();
                call.Time = _buildingsController.time;

                call.Call (
                    callObject => {
                        // The server accepted the call, so the local model must now show the
                        // building at level 0 with the requested template; a mismatch counts as a
                        // sync error.
                        success = ValidateCreate (id, templateId);
                        if(!success)
                        {
                            SendSyncErrorEvent();
                            return;
                        }

                        TrackBuildEvents("Build", lastOperation, id);
                    },
                    callObject =>
                    {
                        _analyticsProvider.SendEvent(new ErrorEvent("BUILDING_CREATE_FAILED", ErrorEvent.ESeverity.Error,
                            "Failed to create building of type " + templateId + " with error code " + callObject.errorCode));
						SendSyncErrorEvent();
					}
                );
			} else {
				CallCreate call = _zenject.Resolve<CallCreate> ();
                call.StaticId = templateId;
                call.Id = id;
				call.Time = _buildingsController.time;

                call.Call(
                    callObject =>
                    {
                        success = ValidateCreate(id, templateId);
                        if (!success)
                        {
                            SendSyncErrorEvent();
                            return;
                        }

                        TrackBuildEvents("Build", lastOperation, id);
                    },
                    callObject =>
                    {
                        _analyticsProvider.SendEvent(new ErrorEvent("BUILDING_CREATE_FAILED", ErrorEvent.ESeverity.Error,
                            "Failed to create building of type " + templateId + " with error code " + callObject.errorCode));
                        SendSyncErrorEvent();
                    }
                );
			}

			// Reached only after local success, so this is the code that the controller recorded
			// for a successful create.
			return lastOperation.errorCode;
		}

		protected bool ValidateCreate (string id, string templateId)
		{
			BuildingDynamicModel building = _gameDynamicModel.GetBuilding (id);
			if (!CommonValidateCallCreate (building, templateId)) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// A freshly created building must exist, have level 0 and carry the requested templateId;
		/// for example, a model at level 1 fails.
		/// </summary>
		protected bool CommonValidateCallCreate (BuildingDynamicModel building, string templateId)
		{
			if (building == null || building.level != 0 || building.templateId != templateId) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Same flow as Create, but it always uses the instant server call, even for the main
		/// building, and grants the operation's XP immediately.
		/// </summary>
		public int CreateInstantly (string id, string templateId, bool spendResources = true)
		{
			Update ();

			bool success = _buildingsController.CreateInstantly (id, templateId, spendResources);

			BuildingOperationRecord lastOperation = _buildingsController.lastOperation;
			if (!success) {
				return lastOperation.errorCode;
			}

			if (spendResources) {
				ApplyResourceCosts (lastOperation);
			}

			AddBuilding (id);

			CallCreateInstantly call = _zenject.Resolve<CallCreateInstantly>();
			call.StaticId = templateId;
			call.Id = id;
			call.Time = _buildingsController.time;

            call.Call (
				callObject => {
					success = ValidateCreateInstantly (id, templateId);
					if (!success) {
						SendSyncErrorEvent();
						return;
                    }
                    TrackBuildEvents("Build", lastOperation, id);
                },
				callObject => {
					_analyticsProvider.SendEvent (new ErrorEvent ("BUILDING_CREATE_INSTANTLY_FAILED", ErrorEvent.ESeverity.Error,
						"Failed to create building of type " + templateId + " using premium with error code " + callObject.errorCode));
					SendSyncErrorEvent();
				}
			);

			// XP goes to the cached Character when one is found, otherwise it is added directly to
			// the main character's dynamic model.
			if (user != null) {
				user.ExperiencePoints += lastOperation.xp;
			} else {
				_gameDynamicModel.GetMainCharacter ().xp += lastOperation.xp;
			}

			return lastOperation.errorCode;
		}

		/// <summary>
		/// Besides the common create checks, an instantly created building must not still be under
		/// construction (bIsBuilding is 0).
		/// </summary>
		protected bool ValidateCreateInstantly (string id, string templateId)
		{
			BuildingDynamicModel building = _gameDynamicModel.GetBuilding (id);
			if (!CommonValidateCallCreate (building, templateId)) {
				return false;
			}
			if (building.bIsBuilding != 0) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// level is the building's current level and the controller is asked to reach level + 1;
		/// for example, level 2 asks for level 3. XP is not granted here; FinishBuild adds it.
		/// onFinish runs after either server reply, but not when the local build fails.
		/// </summary>
		public int Build (string id, int level, bool spendResources = true, Action onFinish = null)
		{
			int newLevel = level + 1;
			
			Update ();
			bool success = _buildingsController.Build (id, newLevel, spendResources);
			BuildingOperationRecord lastOperation = _buildingsController.lastOperation;
			if (!success) {
				return lastOperation.errorCode;
			}
			if (spendResources) {
				ApplyResourceCosts (lastOperation);
			}
			CallLevelUp call = _zenject.Resolve<CallLevelUp> ();
            call.Id = id;
			call.Time = _buildingsController.time;
			call.Call (
				callObject => {
					success = ValidateBuild (id, newLevel);
					if (!success) {
						SendSyncErrorEvent();
						return;
					}
                    TrackBuildEvents("BUILD", lastOperation, id);
                    if (onFinish != null)
                    {
                        onFinish();
                    }
                },
				callObject => {
                    BuildingDynamicModel building = _buildingsController.GetData(id);
                    
					_analyticsProvider.SendEvent (new ErrorEvent ("BUILDING_CREATE_FAILED", ErrorEvent.ESeverity.Error,
						"Failed to upgrade building " + id + "(" + building.templateId + ") to level " + level + " with error code " + callObject.errorCode));
					
                    SendSyncErrorEvent();
					if (onFinish != null)
					{
						onFinish();
					}
				}
			);

			return lastOperation.errorCode;
		}

		/// <summary>
		/// After an upgrade starts, the model must already be at newLevel, and it must be flagged
		/// as building unless that level's build duration is zero.
		/// </summary>
		protected bool ValidateBuild (string id, int newLevel)
		{
			BuildingDynamicModel building = _gameDynamicModel.GetBuilding (id);
			if (building == null) {
				return false;
			}
			BuildingStaticModel bstatic = _gameStaticModel.GetBuilding(building.templateId);
			// build_duration is indexed by target level, so a level-3 upgrade reads element 3.
			int buildDuration = bstatic.build_duration[newLevel];
			if (building == null || building.level != newLevel || (building.bIsBuilding == 0 && buildDuration > 0)) {
				return false;
			}
			return true;
		}

		public int BuildInstantly (string id, int level, bool spendResources = true)
		{
			int newLevel = level + 1;
			
			Update ();
			bool success = _buildingsController.BuildInstantly (id, newLevel, spendResources);
			BuildingOperationRecord lastOperation = _buildingsController.lastOperation;
			if (!success) {
				return lastOperation.errorCode;
			}
			if (spendResources) {
				ApplyResourceCosts (lastOperation);
			}
			CallLevelUpInstantly call = _zenject.Resolve<CallLevelUpInstantly> ();
			call.Id = id;
			call.Time = _buildingsController.time;
			call.Call (
				callObject => {
					success = ValidateBuildInstantly (id, newLevel);
					if (!success) {
						SendSyncErrorEvent();
						return;
					}
                    TrackBuildEvents("Build", lastOperation, id);
                },
				callObject => {
                    BuildingDynamicModel building = _buildingsController.GetData(id);
					_analyticsProvider.SendEvent (new ErrorEvent ("BUILDING_BUILD_INSTANTLY_FAILED", ErrorEvent.ESeverity.Error,
						"Failed to upgrade building " + id + "(" + building.templateId + ") to level " + level + " using premium with error code " + callObject.errorCode));
					SendSyncErrorEvent();
				}
			);
			
			if (user != null) {
				user.ExperiencePoints += lastOperation.xp;
			} else {
				_gameDynamicModel.GetMainCharacter ().xp += lastOperation.xp;
			}

			return lastOperation.errorCode;
		}

		protected bool ValidateBuildInstantly (string id, int newLevel)
		{
			BuildingDynamicModel building = _gameDynamicModel.GetBuilding (id);
			if (building == null || building.level != newLevel || building.bIsBuilding != 0) {
				return false;
			}
			return true;
		}
        
        /// <summary>
        /// oldLevel is the level the building should return to; for example, cancelling an upgrade
        /// to level 3 expects level 2, and cancelling a new building at level 0 gives -1.
        /// </summary>
        public int CancelBuild(string id)
		{
			BuildingDynamicModel building = _gameDynamicModel.GetBuilding (id);
			int oldLevel = building.level - 1;
			
			Update ();
			bool success = _buildingsController.CancelBuild (id);
			BuildingOperationRecord lastOperation = _buildingsController.lastOperation;
			if (!success) {
				return lastOperation.errorCode;
			}
			// Cancelling refunds the operation's amounts instead of charging them, capped at
			// storage capacity.
			ApplyResourceRewards (lastOperation);
			CallCancelLevelUp call = _zenject.Resolve<CallCancelLevelUp> ();
			call.Id = id;
			call.Time = _buildingsController.time;
			call.Call (
				callObject => {
					success = ValidateCancelBuild (id, oldLevel);
					if (!success) {
						SendSyncErrorEvent();
						return;
					}
					TrackBuildingEvents (ResourceEvent.EType.Addition, "Cancel", building.templateId, lastOperation);
				},
				callObject => {
					_analyticsProvider.SendEvent (new ErrorEvent ("BUILDING_CANCEL_FAILED", ErrorEvent.ESeverity.Error,
						"Failed to cancel construction of building " + id + "(" + building.templateId + ") with error code " + callObject.errorCode));
					SendSyncErrorEvent();
				}
			);

			return lastOperation.errorCode;
		}

		/// <summary>
		/// With oldLevel below zero the building is expected to be gone from the model; otherwise
		/// it must exist at oldLevel and no longer be flagged as building.
		/// </summary>
		protected bool ValidateCancelBuild (string id, int oldLevel)
		{
			BuildingDynamicModel building = _gameDynamicModel.GetBuilding (id);
			if (building == null && oldLevel >= 0 || building != null && oldLevel < 0 || building != null && (building.level != oldLevel || building.bIsBuilding != 0)) {
				return false;
			}
			return true;
		}

        /// <summary>
        /// The level is read before the controller acts, since finishing keeps the level that was
        /// set when the upgrade started. Finishing sends no build analytics, but onFinish runs
        /// after either server reply.
        /// </summary>
        public int FinishBuild(string id, bool spendResources = true, Action onFinish = null)
		{
            // The model is read before any checks, so the building must already exist in the
            // dynamic model.
            BuildingDynamicModel building = _gameDynamicModel.GetBuilding(id);
            int level = building.level;

			Update ();
			
			bool success = _buildingsController.FinishBuild (id);
			BuildingOperationRecord lastOperation = _buildingsController.lastOperation;
			if (!success) {
				return lastOperation.errorCode;
			}
			if (spendResources) {
				ApplyResourceCosts (lastOperation);
			}
			CallFinishLevelUp call = _zenject.Resolve<CallFinishLevelUp> ();
			call.Id = id;
			call.Time = _buildingsController.time;
			call.Call (
				callObject => {
					success = ValidateFinishBuild (id, level);
					if (!success) {
						SendSyncErrorEvent();
						return;
					}

					if (onFinish != null)
					{
						onFinish();
					}
				},
				callObject => {
					_analyticsProvider.SendEvent (new ErrorEvent ("BUILDING_FINISH_FAILED", ErrorEvent.ESeverity.Error,
						"Failed to finish construction of building " + id + "(" + building.templateId + ") with error code " + callObject.errorCode));
					SendSyncErrorEvent();
					
					if (onFinish != null)
					{
						onFinish();
					}
				}
			);

			// XP for the level is granted when construction finishes.
			if (user != null) {
				user.ExperiencePoints += lastOperation.xp;
			} else {
				_gameDynamicModel.GetMainCharacter ().xp += lastOperation.xp;
			}

			return lastOperation.errorCode;
		}

		/// <summary>
		/// A finished building must keep its level, and when that level has a build duration it
		/// must no longer be flagged as building.
		/// </summary>
		protected bool ValidateFinishBuild (string id, int level)
		{
			BuildingDynamicModel building = _gameDynamicModel.GetBuilding (id);
			if (building == null) {
				return false;
			}
			BuildingStaticModel bstatic = _gameStaticModel.GetBuilding(building.templateId);
			int buildDuration = bstatic.build_duration[level];
			if (building == null || building.level != level || (building.bIsBuilding != 0 && buildDuration > 0)) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Like FinishBuild, but the controller may charge resources to skip the remaining time,
		/// and build analytics are sent on success.
		/// </summary>
		public int FinishBuildInstantly (string id, bool spendResources = true)
		{
			BuildingDynamicModel building = _gameDynamicModel.GetBuilding (id);
			int level = building.level;
			
			Update ();
			
			bool success = _buildingsController.FinishBuildInstantly (id, spendResources);
			BuildingOperationRecord lastOperation = _buildingsController.lastOperation;
			if (!success) {
				return lastOperation.errorCode;
			}
			if (spendResources) {
				ApplyResourceCosts (lastOperation);
			}
			CallFinishLevelUpInstantly call = _zenject.Resolve<CallFinishLevelUpInstantly> ();
			call.Id = id;
			call.Time = _buildingsController.time;
			call.Call (
				callObject => {
					success = ValidateFinishBuildInstantly (id, level);
					if (!success) {
						SendSyncErrorEvent();
						return;
					}
                    TrackBuildEvents("Build", lastOperation, id);
                },
				callObject => {
					_analyticsProvider.SendEvent (new ErrorEvent ("BUILDING_FINISH_INSTANTLY_FAILED", ErrorEvent.ESeverity.Error,
						"Failed to finish building " + id + "(" + building.templateId + ") using premium with error code " + callObject.errorCode));
					SendSyncErrorEvent();
				}
			);

			if (user != null) {
				user.ExperiencePoints += lastOperation.xp;
			} else {
				_gameDynamicModel.GetMainCharacter ().xp += lastOperation.xp;
			}

			return lastOperation.errorCode;
		}

		/// <summary>
		/// A premium finish leaves the same end state as a normal finish, so the same check is
		/// used.
		/// </summary>
		protected bool ValidateFinishBuildInstantly (string id, int level)
		{
			return this.ValidateFinishBuild (id, level);
		}

		/// <summary>
		/// Sends the produce call and then always runs CollectResources, whose own Update and
		/// collect call follow, whatever the produce call's outcome.
		/// </summary>
		public int ProduceAndCollectResources (string id)
		{
			Update ();
			
			BuildingDynamicModel dynamicModel = _gameDynamicModel.GetBuilding (id);
			
			CallProduce call = _zenject.Resolve<CallProduce> ();
			call.Id = id;
			// Uses the server clock directly instead of the controller's time.
			call.Time = _serverTime.GetServerTimestamp();
			BuildingOperationRecord lastOperation = _buildingsController.lastOperation;
			
			call.Call (
				callObject => {
				},
				callObject => {
					_analyticsProvider.SendEvent (new ErrorEvent ("BUILDING_PRODUCE_FAILED", ErrorEvent.ESeverity.Error,
						"Failed to produce resources from building " + id + "(" + dynamicModel.templateId + ") with error code " + callObject.errorCode));
					SendSyncErrorEvent();
				}
			);


			return CollectResources (id);
		}
		
		/// <summary>
		/// Runs production for the building first, then collects it and returns the int that the
		/// controller's CollectResources gives back.
		/// </summary>
		public virtual int CollectResources (string id)
		{
			Update ();
			BuildingDynamicModel dynamicModel = _gameDynamicModel.GetBuilding (id);
			BuildingStaticModel staticModel = _gameStaticModel.GetBuilding (dynamicModel.templateId);
			// Buildings marked produce_when_full use the plain production step; all others use the
			// combined step.
			if (staticModel.produce_when_full) {
				_buildingsController.ProduceResources (id);
			} else {
				_buildingsController.ProduceCombinedResources (id);
			}
			int time = _buildingsController.CollectResources (id);
			BuildingOperationRecord lastOperation = _buildingsController.lastOperation;
			CallCollect call = _zenject.Resolve<CallCollect> ();
			call.Id = id;
			call.Time = _serverTime.GetServerTimestamp();

			call.Call (
				callObject => {
					// Collected amounts are tracked as additions under the template id.
					TrackBuildingEvents (ResourceEvent.EType.Addition, "Collect", staticModel.id, lastOperation);
				},
                callObject =>
                {
                    _analyticsProvider.SendEvent(new ErrorEvent("BUILDING_COLLECT_FAILED", ErrorEvent.ESeverity.Error,
                        "Failed to collect resources from building " + id + "(" +
                        dynamicModel.templateId + ") with error code " + callObject.errorCode));
                    SendSyncErrorEvent();
                }
			);

			return time;
		}

		/// <summary>
		/// Does not call Update, so the result is based on the time the controller last received.
		/// </summary>
		public bool CheckBuildCompletion (string id)
		{
			bool isFinished = _buildingsController.CheckBuildCompletion (id);
			return isFinished;
		}

		/// <summary>
		/// Only the time is refreshed, since resource amounts do not matter for a time query.
		/// </summary>
		public int CalculateBuildRemainingTime (string id, int level)
		{
			this.UpdateTime ();			
			return _buildingsController.CalculateBuildRemainingTime (id, level);
		}

		public int CalculateRemainingBoostTime (string id)
		{
			this.UpdateTime ();
			return _buildingsController.CalculateRemainingBoostTime (id);
		}

		/// <summary>
		/// Charges the boost cost before the server call; a local failure returns early without
		/// charging.
		/// </summary>
		public int BoostProduction (string id)
		{
			Update ();			
			bool success = _buildingsController.BoostProduction (id);
			BuildingOperationRecord lastOperation = _buildingsController.lastOperation;
			if (!success) {
                return lastOperation.errorCode;
			}
			ApplyResourceCosts (lastOperation);
			CallBoost call = _zenject.Resolve<CallBoost> ();
			call.Id = id;
			BuildingDynamicModel dynamicModel = _gameDynamicModel.GetBuilding (id);
			BuildingStaticModel staticModel = _gameStaticModel.GetBuilding (dynamicModel.templateId);			
			call.Time = _buildingsController.time;
			call.Call (
				callObject => {
					success = ValidateBoostProduction (id);
					if (!success) {
						SendSyncErrorEvent();
						return;
					}
					// Boost spending is tracked under "BOOST-" followed by the template's name,
					// apart from build spending.
					string itemId = "BOOST-" + staticModel.name;
					TrackBuildingEvents (ResourceEvent.EType.Substraction, "Boost", itemId, lastOperation);
				},
				callObject => {
					_analyticsProvider.SendEvent (new ErrorEvent ("BUILDING_BOOST_FAILED", ErrorEvent.ESeverity.Error,
						"Failed to boost production of building " + id + "(" + dynamicModel.templateId + ") with error code " + callObject.errorCode));
					SendSyncErrorEvent();
				}
			);

			return lastOperation.errorCode;
		}

		/// <summary>
		/// A successful boost must leave the building present with bIsBoosted set to a nonzero
		/// value.
		/// </summary>
		protected bool ValidateBoostProduction (string id)
		{
			BuildingDynamicModel building = _gameDynamicModel.GetBuilding (id);
			if (building == null || building.bIsBoosted == 0) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Refreshes time and resources first so that the controller can tell whether the boost is
		/// still running.
		/// </summary>
		public bool UpdateBoostState (string id)
		{
			Update ();
			return _buildingsController.UpdateBoostState (id);
		}
        
		/// <summary>
		/// The main building template always gets main_building_id as its id, which Create relies
		/// on to choose the main building call; every other template gets a new random id.
		/// </summary>
		public string GetNewBuildingId (string templateId)
		{
			string id;
			if (templateId == _buildingsController.main_building_id) {
				id = _buildingsController.main_building_id;
			} else {
				id = RandomIdGenerator.GenerateNewId ();
			}
			return id;
		}

        /// <summary>
        /// Time is set before resources; every mutating action calls this first.
        /// </summary>
        public void Update()
        {
            UpdateTime();
            UpdateResources();
        }

        public void UpdateTime ()
		{
			int time = _serverTime.GetServerTimestamp();
			_buildingsController.UpdateTime (time);
		}

		/// <summary>
		/// Copies each resource amount from the user controller into the controller's resource
		/// table, so the local checks see what the user holds now.
		/// </summary>
		public void UpdateResources ()
		{
			foreach (string resourceName in _gameStaticModel.Resources) {
				int currentResourceAmount = _userController.GetResourceAmount (resourceName);
				_buildingsController.resources.Set(resourceName, currentResourceAmount);
			}
		}

		/// <summary>
		/// The controller must already hold data for id, so this is called only after a successful
		/// local create. The model is stored in the dynamic model, then wrapped in a Building from
		/// the container.
		/// </summary>
		protected void AddBuilding (string id)
		{
			BuildingDynamicModel newBuilding = (BuildingDynamicModel)_buildingsController.buildings_data.get(id);
			BuildingStaticModel newBuildingStatic = _gameStaticModel.GetBuilding(newBuilding.templateId);
			
			Building c_building = _zenject.Resolve<Building>();
			c_building.Init(newBuildingStatic, newBuilding);
			_gameDynamicModel.SetBuilding(id, newBuilding);
			_buildingWarehouse.RegisterAndResolve(id, c_building);
			this.buildings.Add(c_building);
		}

		/// <summary>
		/// resources and amounts are parallel arrays; each nonzero amount is subtracted from the
		/// user's stock and zero entries are skipped.
		/// </summary>
		protected void ApplyResourceCosts (BuildingOperationRecord lastOperation)
		{
			for (int i = 0; i < lastOperation.resources.length; i++) {
                
				int costAmount = (int)lastOperation.amounts [i];
				if (costAmount != 0) {
					String resource = (String)lastOperation.resources [i];
					_userController.AddResourceAmount (resource, -costAmount);
				}
			}
			
		}

		/// <summary>
		/// Rewards are clamped so the total ends at the capacity from GetMaxCapacity; for example,
		/// holding 900 with a 300 refund and a capacity of 1000 adds only 100.
		/// </summary>
		protected void ApplyResourceRewards (BuildingOperationRecord lastOperation)
		{
			for (int i = 0; i < lastOperation.resources.length; i++) {
				int costAmount = (int)lastOperation.amounts [i];
				if (costAmount != 0) {
					String resource = (String)lastOperation.resources [i];
					int max = GetMaxCapacity (resource);
					if (_userController.GetResourceAmount (resource) + costAmount > max) {
						costAmount = max - _userController.GetResourceAmount (resource);
					}
					_userController.AddResourceAmount (resource, costAmount);
				}
			}
			
		}
        
		/// <summary>
		/// Reports build spending as subtractions, using the template name read from the model as
		/// the item id.
		/// </summary>
		protected void TrackBuildEvents (string itemType, BuildingOperationRecord lastOperation, string buildingId)
		{			
            BuildingDynamicModel dynamicModel = _gameDynamicModel.GetBuilding (buildingId);
            BuildingStaticModel staticModel = _gameStaticModel.GetBuilding (dynamicModel.templateId);
            string itemId = staticModel.name;
            TrackBuildingEvents (ResourceEvent.EType.Substraction, itemType, itemId, lastOperation);
		}
        
		/// <summary>
		/// Sends one resource event for each nonzero amount in the record and does nothing when the
		/// record or its resource list is null.
		/// </summary>
		protected void TrackBuildingEvents (ResourceEvent.EType eventType, string itemType, string itemId, BuildingOperationRecord lastOperation)
		{
            if(lastOperation == null || lastOperation.resources == null)
            {
                return;
            }
			for (int i = 0; i < lastOperation.resources.length; i++) {
				int amount = (int)lastOperation.amounts [i];
				if (amount != 0) {
					string currency = (string)lastOperation.resources [i];
					_analyticsProvider.SendEvent (new ResourceEvent (eventType, itemType, itemId, amount, currency));
				}
			}
		}


        /// <summary>
        /// Delegates to the controller's resource table to price an amount of a resource in premium
        /// currency.
        /// </summary>
        public int GetPremiumForResource (string resourceName, int amount)
        {
            return this._buildingsController.resources.CalculateConversionToPremium (resourceName, amount);
        }

        protected void SendSyncErrorEvent()
        {
        }

    }
}
