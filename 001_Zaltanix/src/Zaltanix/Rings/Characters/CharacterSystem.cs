/*
 * Validates, applies and reports two character actions: evolving an owned character and invoking a
 * new one from fragments and resources. Evolve and Invoke each run a Can check first, then deduct
 * the costs from the local user and the FRAGMENTS inventory before the server call is sent,
 * recording in a DataToCheck what was spent and the balances left. When the server answers, a
 * Validate method compares those recorded balances with the current local values. A mismatch
 * raises a SyncErrorEvent, while a match sends economy analytics and an evolution or invocation
 * event.
 */
using zaltanix;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.controllers;
using Zaltanix.Kernel;
using Zaltanix.Messaging;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.Base.Warehouses;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Assets.Zaltanix.Kongregate.Analytics.Collectors;
using zaltanix.corebase;
using zaltanix.corebase.user;
using System;
using System.Collections.Generic;
using Zenject;
using Zaltanix.Rings.Inventories;
using zaltanix.core.model.character;

namespace Zaltanix.Rings.Characters
{
    public class CharacterSystem
    {
        private CallFactory callsFactory;
        private ServerTimeController timeController;
        private RingsGameDynamicModel gameDynamicModel;
        private RingsGameStaticModel gameStaticModel;
        private UserController userModel;
        private IMessageBus messageBus;

        [Inject]
        private RingsCharacterFactory ringsCharacterFactory;
        [Inject]
        public EconomyTransactionsCollector economyTransactionsCollector;
        [Inject]
        public KongregateRingsController kongregateController;

        /// <summary>
        /// Zenject constructor injection; the static model is cast to RingsGameStaticModel here, so
        /// binding any other IGameStaticModel throws InvalidCastException at construction.
        /// </summary>
        [Inject]
        public CharacterSystem(CallFactory callsFactory, ServerTimeController timeController,
            [Inject(Id = "localplayer")] RingsGameDynamicModel gameModel, IGameStaticModel gameStaticModel,
            UserController userModel, IMessageBus messageBus)
        {
            this.callsFactory = callsFactory;
            this.timeController = timeController;
            this.gameDynamicModel = gameModel;
            this.gameStaticModel = (RingsGameStaticModel)gameStaticModel;
            this.userModel = userModel;
            this.messageBus = messageBus;
        }

        /// <summary>
        /// Evolves the character instance with the given id and returns an error code.
        /// CharacterNone only means the checks passed and the request was sent; the outcome arrives
        /// later through OnFinish. The model is looked up before validation but used only after
        /// CanEvolveCharacter has ruled out a missing instance.
        /// </summary>
        public int Evolve(string id, Action<bool> OnFinish = null)
        {
            RingsCharacterModel characterModel = gameDynamicModel.characterWarehouse.Find(id);
            int resultValidate = CanEvolveCharacter(id);
            if (resultValidate != ErrorCodes.CharacterNone)
            {
                return resultValidate;
            }

            // Costs leave the local user model and inventory here, before the request is sent, and
            // the local character switches to its evolution target template right after.
            var resourcesToCheck = SpendResources(id);
            resourcesToCheck.baseCharacterId = id;
            resourcesToCheck.evolvedCharacterId = characterModel.staticModel.evolution_target;
            RingsCharacterStaticModel characterNewTemplate = (RingsCharacterStaticModel)gameStaticModel.GetCharacter(characterModel.staticModel.evolution_target);
            characterModel.Evolve(characterNewTemplate);

			var call = callsFactory.Create<CallCharacterEvolve>();
			call.Id = id;
			call.Time = timeController.GetServerTimestamp();
			// Success path: the recorded spend is checked against the current local amounts, and
			// only a consistent state sends analytics, OnEvolutionEvent and OnFinish(true).
			call.Call((CallBase callObject) =>
			{
                bool isValidateCall = ValidateEvolve(resourcesToCheck);
                if (!isValidateCall)
                {
                    SendSyncErrorEvent(callObject.errorCode);
                    if (OnFinish != null)
                    {
                        OnFinish(false);
                    }
                    return;
                }

                SendKongregateAnalytics(resourcesToCheck, id, "evolve");
				messageBus.Notify(new OnEvolutionEvent(id));

                if (OnFinish != null)
                {
                    OnFinish(true);
                }
			}, (CallBase callObject) =>
			{
                SendSyncErrorEvent(callObject.errorCode);
            });

            return ErrorCodes.CharacterNone;
        }

        /// <summary>
        /// Checks after the server reply that local state still matches what SpendResources left.
        /// resourcesSpent stores balances after spending, not costs: with 100 gold and a cost of 30
        /// it holds 70, so the check passes only if the user still has 70. Items are compared on
        /// the same Item object, so any later change to its Quantity fails the check. A character
        /// missing from the warehouse also fails.
        /// </summary>
        private bool ValidateEvolve(DataToCheck resourcesToCheck)
        {
            RingsCharacterModel character = gameDynamicModel.characterWarehouse.Find(resourcesToCheck.baseCharacterId);
            if (character == null)
            {
                return false;
            }
            var evolutionResources = new List<string>(resourcesToCheck.resourcesSpent.Keys);
            for (int i = 0; i < evolutionResources.Count; i++)
            {
                string resourceId = evolutionResources[i];
                int currentLocalResourceQ = userModel.GetResourceAmount(resourceId);
                int currentServerResourceQ = resourcesToCheck.resourcesSpent[resourceId];
                if (currentLocalResourceQ != currentServerResourceQ)
                {
                    return false;
                }
            }
            foreach (var pair in resourcesToCheck.itemsSpent)
            {
                if (pair.Key.Quantity != pair.Value)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the first failing rule as an ErrorCode, checked in this order: the instance
        /// exists, its evolution target is not "none" in any case, the target template exists, the
        /// FRAGMENTS inventory holds enough of each evolution item, the level requirement is met,
        /// and the user has each evolution resource. EvolutionItems and EvolutionQuantities, like
        /// EvolutionResources and EvolutionAmount, are parallel lists read by the same index.
        /// </summary>
        public int CanEvolveCharacter(string id)
        {
            RingsCharacterModel characterModel = gameDynamicModel.characterWarehouse.Find(id);

            if (characterModel.IsNull())
            {
                return ErrorCodes.CharacterInvalidInstanceId;
            }
            if (characterModel.staticModel.evolution_target.ToLower() == "none")
            {
                return ErrorCodes.CharacterMaxRarityReached;
            }

            CharacterStaticModel evoTargetTemplate = gameStaticModel.GetCharacter(characterModel.staticModel.evolution_target);
            if (evoTargetTemplate.IsNull())
            {
                return ErrorCodes.CharacterInvalidDefinition;
            }

            Inventory inventory = gameDynamicModel.inventoryWarehouse.Find("FRAGMENTS");
            var evolutionItems = characterModel.EvolutionItems;
            var evolutionQuantities = characterModel.EvolutionQuantities;
            for (int i = 0; i < evolutionItems.Count; i++)
            {
                var item = inventory.GetitemByTemplate(evolutionItems[i]);
                var cantEvolveIt = evolutionQuantities[i];
                // A fragment absent from the inventory counts as having too few.
                if (item == null || item.Quantity < cantEvolveIt)
                {
                    return ErrorCodes.ItemsNoQuantity;
                }
            }

            // MAX LEVEL ?
            if (characterModel.Level + 1 < characterModel.MaxLevel)
            {
                // Reached only when Level + 1 < MaxLevel: with MaxLevel 10, level 8 gives 9 < 10
                // and fails here, while level 9 gives 10 < 10, which is false, and passes.
                return ErrorCodes.CharacterMaxLevelNeeded;
            }

            var evolutionResources = characterModel.EvolutionResources;
            var evolutionAmount = characterModel.EvolutionAmount;
            for (int i = 0; i < evolutionResources.Count; i++)
            {
                string resourceId = evolutionResources[i];
                int resourceAmount = evolutionAmount[i];

                if (userModel.GetResourceAmount(resourceId) < resourceAmount)
                {
                    return ErrorCodes.CharacterNoResources;
                }
            }

            return ErrorCodes.CharacterNone;
        }

        /// <summary>
        /// Deducts the evolution costs and records them, assuming CanEvolveCharacter has passed,
        /// since a missing fragment item would throw at item.Quantity. The balance is read back
        /// after each SpendResource call, so each resourcesSpent entry is what is left. A resource
        /// or item listed twice makes Dictionary.Add throw ArgumentException.
        /// </summary>
        private DataToCheck SpendResources(string id)
        {
            var dataToCheck = new DataToCheck();

            RingsCharacterModel characterModel = gameDynamicModel.characterWarehouse.Find(id);

            var evolutionResources = characterModel.EvolutionResources;
            var evolutionAmount = characterModel.EvolutionAmount;
            for (int i = 0; i < evolutionResources.Count; i++)
            {
                string resourceId = evolutionResources[i];
                int resourceAmount = evolutionAmount[i];

                userModel.SpendResource(resourceId, resourceAmount);
                dataToCheck.resourcesSpent.Add(resourceId, userModel.GetResourceAmount(resourceId));
                dataToCheck.resourcesSpentAmount.Add(resourceId, resourceAmount);
            }

            var inventory = gameDynamicModel.inventoryWarehouse.Find("FRAGMENTS");

            var evolutionItems = characterModel.EvolutionItems;
            var evolutionItemsAmount = characterModel.EvolutionQuantities;
            for (int i = 0; i < evolutionItems.Count; i++)
            {
                var item = inventory.GetitemByTemplate(evolutionItems[i]);
                var cantEvolveIt = evolutionItemsAmount[i];

                // Fragments are subtracted directly on the inventory Item, and that same object
                // becomes the dictionary key that ValidateEvolve reads later.
                item.Quantity -= cantEvolveIt;
                dataToCheck.itemsSpent.Add(item, item.Quantity);
                dataToCheck.itemsSpentAmount.Add(item, cantEvolveIt);
            }

            return dataToCheck;
        }

        private void SendSyncErrorEvent(int errorCode)
        {
            messageBus.Notify(new SyncErrorEvent(errorCode));
        }

        /// <summary>
        /// Snapshot of one spend: resourcesSpent and itemsSpent hold what remained afterwards, and
        /// the two Amount dictionaries hold how much was taken, keyed the same way. Analytics reads
        /// the amounts and validation reads the remainders.
        /// </summary>
        private class DataToCheck
        {
            internal string evolvedCharacterId;
            internal string baseCharacterId;
            internal Dictionary<string, int> resourcesSpent = new Dictionary<string, int>();
            internal Dictionary<Item, int> itemsSpent = new Dictionary<Item, int>();
            internal Dictionary<string, int> resourcesSpentAmount = new Dictionary<string, int>();
            internal Dictionary<Item, int> itemsSpentAmount = new Dictionary<Item, int>();
        }

        /// <summary>
        /// Checks an invocation by character template id, not instance id. Every fragment template
        /// in EvolutionItems must have at least FragmentsToInvoke units, one shared amount for all
        /// of them. InvocationResources and InvocationAmount are parallel arrays checked
        /// afterwards.
        /// </summary>
        public int CanInvoke(string id)
        {
            RingsCharacterStaticModel characterTemplate = (RingsCharacterStaticModel)gameStaticModel.GetCharacter(id);

            string[] itemsTemplate = characterTemplate.EvolutionItems;
            Inventory inventory = gameDynamicModel.inventoryWarehouse.Find("FRAGMENTS");
            for (int i = 0; i < itemsTemplate.Length; i++)
            {
                var item = inventory.GetitemByTemplate(itemsTemplate[i]);
                var cantEvolveIt = characterTemplate.FragmentsToInvoke;
                if (item == null || item.Quantity < cantEvolveIt)
                {
                    return ErrorCodes.ItemsNoQuantity;
                }
            }

            string[] evolutionResources = characterTemplate.InvocationResources;
            int[] evolutionAmount = characterTemplate.InvocationAmount;
            for (int i = 0; i < evolutionResources.Length; i++)
            {
                string resourceId = evolutionResources[i];
                int resourceAmount = evolutionAmount[i];

                if (userModel.GetResourceAmount(resourceId) < resourceAmount)
                {
                    return ErrorCodes.CharacterNoResources;
                }
            }

            return ErrorCodes.CharacterNone;
        }

        /// <summary>
        /// Follows the same flow as Evolve, but no character model is changed locally before the
        /// call. On success ValidateInvoke runs before RefreshWarehouses, so it compares against
        /// the state left by the local spend. On failure OnFinish(false) is called as well.
        /// </summary>
        public int Invoke(string id, Action<bool> OnFinish = null)
        {
            int resultValidate = this.CanInvoke(id);
            if (resultValidate != ErrorCodes.CharacterNone)
            {
                return resultValidate;
            }

            var resourcesToCheck = SpendResourcesToInvoke(id);
            resourcesToCheck.baseCharacterId = id;

			var call = callsFactory.Create<CallCharacterInvoke>();
			call.Id = id;
			call.Time = timeController.GetServerTimestamp();
			call.Call(
                (CallBase callObject) =>
				{
                    bool isValidateCall = ValidateInvoke(resourcesToCheck);
                    gameDynamicModel.RefreshWarehouses();
                    if (!isValidateCall)
                    {
                        SendSyncErrorEvent(callObject.errorCode);
                        if (OnFinish != null)
                        {
                            OnFinish(false);
                        }
                        return;
                    }
                    SendKongregateAnalytics(resourcesToCheck, id, "invoke");
                    messageBus.Notify(new OnInvocationEvent(id));

                    if (OnFinish != null)
                    {
                        OnFinish(true);
                    }
                },
                (CallBase callObject) => {
                    SendSyncErrorEvent(callObject.errorCode);
                    if (OnFinish != null)
                    {
                        OnFinish(false);
                    }
                }
            );

            return ErrorCodes.CharacterNone;
        }

        /// <summary>
        /// Reports one economy transaction: every spent resource and item becomes a digest with a
        /// negative amount, and amounts of the resource "gold" are also summed and passed negated
        /// as the gem change. Spending 30 gold and 5 of one fragment gives digests of -30 and -5
        /// and a gem change of -30. The event is sent only when CollectEconomy returns parameters.
        /// </summary>
        private void SendKongregateAnalytics(DataToCheck resourcesToCheck, string id, string action)
        {
            List<EconomyTransactionsCollector.resourceDigest> digestList = new List<EconomyTransactionsCollector.resourceDigest>();
            int gemCount = 0;
            foreach (var resourcePair in resourcesToCheck.resourcesSpent)
            {
                var resourceChange = economyTransactionsCollector.GetResourceDigest("resource", resourcePair.Key, -resourcesToCheck.resourcesSpentAmount[resourcePair.Key]);
                digestList.Add(resourceChange);
                if (resourcePair.Key == "gold")
                {
                    gemCount += resourcesToCheck.resourcesSpentAmount[resourcePair.Key];
                }
            }
            foreach (var item in resourcesToCheck.itemsSpent.Keys)
            {
                var itemChange = economyTransactionsCollector.GetResourceDigest("items", item.TemplateId, - resourcesToCheck.itemsSpentAmount[item]);
                digestList.Add(itemChange);
            }
            var outgoingTransactionsParameters = economyTransactionsCollector.CollectEconomy(action + " Character", "Character " + action + "ed " + id, 0, -gemCount, economyTransactionsCollector.GetDigestList(digestList), action + " Character");
            if (outgoingTransactionsParameters != null)
            {
                kongregateController.API.Analytics.AddEvent("economy_transactions", outgoingTransactionsParameters);
            }
        }

        /// <summary>
        /// Invocation counterpart of SpendResources: it takes FragmentsToInvoke from each evolution
        /// fragment first, then the invocation resources, and keeps the same record of amounts
        /// taken and balances left.
        /// </summary>
        private DataToCheck SpendResourcesToInvoke(string id)
        {
            var dataToCheck = new DataToCheck();

            RingsCharacterStaticModel characterTemplate = (RingsCharacterStaticModel)gameStaticModel.GetCharacter(id);
            
            var inventory = gameDynamicModel.inventoryWarehouse.Find("FRAGMENTS");
            var itemsToUse = characterTemplate.EvolutionItems;

            for (int i = 0; i < itemsToUse.Length; i++)
            {
                var item = inventory.GetitemByTemplate(itemsToUse[i]);
                var cantEvolveIt = characterTemplate.FragmentsToInvoke;

                item.Quantity -= cantEvolveIt;
                dataToCheck.itemsSpent.Add(item, item.Quantity);
                dataToCheck.itemsSpentAmount.Add(item, cantEvolveIt);
            }

            string[] evolutionResources = characterTemplate.InvocationResources;
            int[] evolutionAmount = characterTemplate.InvocationAmount;
            for (int i = 0; i < evolutionResources.Length; i++)
            {
                string resourceId = evolutionResources[i];
                int resourceAmount = evolutionAmount[i];

                userModel.SpendResource(resourceId, resourceAmount);
                dataToCheck.resourcesSpent.Add(resourceId, userModel.GetResourceAmount(resourceId));
                dataToCheck.resourcesSpentAmount.Add(resourceId, resourceAmount);
            }

            return dataToCheck;
        }

        /// <summary>
        /// Walks the template's InvocationResources rather than the recorded keys;
        /// SpendResourcesToInvoke added every one of them, so each lookup finds its entry. Balances
        /// and item quantities must match the recorded remainders exactly.
        /// </summary>
        private bool ValidateInvoke(DataToCheck resourcesToCheck)
        {
            CharacterStaticModel character = gameStaticModel.GetCharacter(resourcesToCheck.baseCharacterId);

            var evolutionResources = new List<string>(character.InvocationResources);
            for (int i = 0; i < evolutionResources.Count; i++)
            {
                string resourceId = evolutionResources[i];
                int currentLocalResourceQ = userModel.GetResourceAmount(resourceId);
                int currentServerResourceQ = resourcesToCheck.resourcesSpent[resourceId];
                if (currentLocalResourceQ != currentServerResourceQ)
                {
                    return false;
                }
            }

            foreach (var pair in resourcesToCheck.itemsSpent)
            {
                if (pair.Key.Quantity != pair.Value)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
