/*
 * Raises one skill of a character by one level. The cost tier for the skill's current level gives
 * a list of resources, which are deducted from the "MEMORIES" inventory locally. If any resource
 * is missing or short, the deductions made so far are restored and an error code is returned. Once
 * all resources pass, the skill levels up locally before a server call is sent, whose success
 * reports an economy analytics event and whose failure posts a SyncErrorEvent. ValidateImprove
 * compares a skill's level and remaining quantities with expected values and reads gameModel,
 * which is only assigned inside ImproveSkill.
 */
using System;
using System.Collections.Generic;
using Zaltanix.Kernel;
using zaltanix;
using zaltanix.coreserver.calls;
using Zenject;
using Zaltanix.Rings.Calls;
using zaltanix.corebase;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Rings.Gameplay.Skill;
using zaltanix.coreserver.controllers;
using Zaltanix.Rings.Base;
using Assets.Zaltanix.Kongregate.Analytics.Collectors;
using UnityEngine;

namespace Rings.System.SkillSystems
{
    public class SkillSystem
		{
        [Inject] private IGameStaticModel _gameStaticModel;
        [Inject(Id = "localplayer")] private IGameDynamicModel _gameDynamicModel;
		    /// <summary>
		    /// Assigned by casting _gameStaticModel on each ImproveSkill; null until the first
		    /// call.
		    /// </summary>
		    private RingsGameStaticModel gameModel;
        [Inject] private DiContainer _zenject;
        [Inject] private IMessageBusGlobalSubscriber _messageBus;
        [Inject] private ServerTimeController _serverTime;
		[Inject] IWarehouse<RingsCharacterModel> characterWarehouse;
		[Inject] IWarehouse<Inventory> inventoriesWarehouse;
				
		[Inject] public EconomyTransactionsCollector economyTransactionsCollector;
		[Inject] public KongregateRingsController kongregateController;

			
		/// <summary>
		/// Returns an error code synchronously; SkillsNone means the request was sent, not that the
		/// server accepted it, and OnFinish(true) is only invoked from the success callback.
		/// </summary>
		public int ImproveSkill(string skillID, string characterId, ModelFactory factory, Action<bool> OnFinish = null)
      {

				gameModel  = (RingsGameStaticModel)_gameStaticModel;

          SkillImproveCall call = _zenject.Resolve<SkillImproveCall>();

			RingsCharacterModel character = characterWarehouse.Find(characterId);

			if (character == null)
			{
				return ErrorCodes.CharacterInvalidInstanceId;
			}

			RingsCharacterDynamicModel dynCharacter = (RingsCharacterDynamicModel)_gameDynamicModel.GetCharacter(characterId);	
			SkillDynamicModel dynSkill = dynCharacter.GetSkillByID(skillID);
			RingsSkillModel skillModel = factory.GetSkillModel(dynSkill.id, null);

			List<string> lvlUpTiers = new List<string>(skillModel.template.level_up_tiers);

			// The tier is chosen by the current level before leveling; with tiers [A, B, C], level
			// 0 uses A, level 1 uses B, and level 5 is clamped to C.
			int index = Mathf.Clamp(dynSkill.level, 0, lvlUpTiers.Count - 1);
			string id = lvlUpTiers[index];
			SkillLevelUpCost moves = gameModel.GetSkillCostByTier(id);

			if (moves == null)
			{
				return ErrorCodes.SkillsNotUpgradable;
			}
			
			Inventory resourcesInventory = inventoriesWarehouse.Find("MEMORIES");

			List<EconomyTransactionsCollector.resourceDigest> resourcesDigest = new List<EconomyTransactionsCollector.resourceDigest>() ;

			Dictionary<string, int> dictResult = new Dictionary<string, int>();
			List<KeyValuePair<Item, int>> deducted = new List<KeyValuePair<Item, int>>();
			// Every deduction is recorded in deducted so an early return can hand it to
			// RestoreResources.
			foreach (string resource in moves.resources)
			{
				string itemID = resource;

                // An "ELEMENT" placeholder in a cost entry is replaced with the character's
                // ElementType name, so one cost entry maps to a different item per element.
                if (resource.Contains("ELEMENT"))
                {
                    itemID = resource.Replace("ELEMENT", character.ElementType.ToString());
                }
				
                Item dynResource = (Item)resourcesInventory.GetitemByTemplate(itemID);

				if (dynResource == null){
					RestoreResources(deducted);
					return ErrorCodes.SkillsSourceItemNotFound;
				}

				// The amount is looked up by the original resource key, not the element-specific
				// itemID; a missing amount is treated like a shortage.
				int? amount = moves.GetAmountNeededForResource(resource);
				if (amount == null || (amount != null && dynResource.Quantity < amount.GetValueOrDefault()))
				{
					RestoreResources(deducted);
					return ErrorCodes.SkillResourceNoQuantity;
				}

				dynResource.Quantity -= amount.Value;
				deducted.Add(new KeyValuePair<Item, int>(dynResource, amount.Value));

				// dictResult maps each item to its remaining quantity, the same shape
				// ValidateImprove takes as resourcesResult.
				dictResult.Add(itemID, dynResource.Quantity);

				// Each digest records the "memory" category with the quantity left after
				// deduction.
				EconomyTransactionsCollector.resourceDigest item = economyTransactionsCollector.GetResourceDigest("memory",itemID,dynResource.Quantity);
				resourcesDigest.Add(item);
			}

			// The level-up is applied locally before the server call, so newLevel is the level
			// after the increase.
			dynSkill.LevelUp();
			int newLevel = dynSkill.level;
          
          call.SkillID = skillID;
          call.CharacterId = characterId;
          call.Time = _serverTime.GetServerTimestamp();

					// The analytics event is added only when the collector returns one; OnFinish
					// runs after that.
					call.Call((CallBase callObject) =>
					{
						Dictionary<string,object> analyticsEvent = economyTransactionsCollector.CollectEconomy("Improve Skill", "+1 level skill " + skillID, 0, 0, economyTransactionsCollector.GetDigestList(resourcesDigest), "Improve skill");
						if(analyticsEvent != null){
							kongregateController.API.Analytics.AddEvent("economy_transactions", analyticsEvent);
						}

						if (OnFinish != null) OnFinish(true);
					},
					(CallBase callObject) =>
					{
						// On failure only a SyncErrorEvent with the call's error code is posted;
						// OnFinish is not invoked.
						SendSyncErrorEvent(callObject.errorCode);
					});
			
          return ErrorCodes.SkillsNone;
      }

			/// <summary>
			/// Returns true only when the skill is at newLevel and each resource's quantity equals
			/// its resourcesResult entry. The tier index uses level-1 because it runs after the
			/// level-up: a skill that went from level 2 to 3 reads index 2, the same tier
			/// ImproveSkill charged.
			/// </summary>
			private bool ValidateImprove(string skillID, string characterId, int newLevel, ModelFactory factory, Dictionary<string, int> resourcesResult)
			{
				RingsCharacterModel character = characterWarehouse.Find(characterId);

				RingsCharacterDynamicModel dynCharacter = (RingsCharacterDynamicModel)_gameDynamicModel.GetCharacter(characterId);
				
				SkillDynamicModel dynSkill = dynCharacter.GetSkillByID(skillID);
				if (dynSkill.level != newLevel)
				{
					Debug.Log("#SkillSystem#  skill level not match");
					return false;
				}

				RingsSkillModel skillModel = factory.GetSkillModel(dynSkill.id, null);
				List<string> lvlUpTiers = new List<string>(skillModel.template.level_up_tiers);
				int idex = dynSkill.level - 1;
				int index = Mathf.Clamp(idex, 0, lvlUpTiers.Count - 1);
				string id = lvlUpTiers[index];
				SkillLevelUpCost moves = gameModel.GetSkillCostByTier(id);

				Inventory resourcesInventory = inventoriesWarehouse.Find("MEMORIES");
				foreach (string resource in moves.resources)
				{
					string itemID = resource;
                    
					if (resource.Contains("ELEMENT"))
					{
						itemID = resource.Replace("ELEMENT", character.ElementType.ToString());
					}

					Item dynResource = (Item)resourcesInventory.GetitemByTemplate(itemID);

					if (dynResource == null)
					{
						Debug.Log("#SkillSystem# item " + itemID + " is null");
						return false;
					}

					int? amount = moves.GetAmountNeededForResource(resource);
					if (dynResource.Quantity != resourcesResult[itemID])
					{
						Debug.Log("#SkillSystem# resources amount not match");
						return false;
					}
				}


				return true;
			}

		/// <summary>
		/// Adds each recorded amount back to its item, undoing the deductions of a failed
		/// ImproveSkill.
		/// </summary>
		private void RestoreResources(List<KeyValuePair<Item, int>> deducted)
		{
			foreach (KeyValuePair<Item, int> entry in deducted)
			{
				entry.Key.Quantity += entry.Value;
			}
		}

		private void SendSyncErrorEvent(int errorCode)
		      {
			      _messageBus.Notify(new SyncErrorEvent(errorCode));
		      }
		}
	
	
}
