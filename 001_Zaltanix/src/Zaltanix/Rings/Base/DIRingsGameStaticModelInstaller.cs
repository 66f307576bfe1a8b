/*
 * Builds the main Rings Zenject graph: the static model, character factories, dynamic models,
 * warehouses, the merchant shop factory, skill and item calls and the item systems. One
 * RingsGameDynamicModel is created with the installer and exposed under the "localplayer" id.
 * Unnamed requests for the same types are transient and get fresh objects. Every warehouse binding
 * hands out a member of that local-player model, so anything that resolves a warehouse works on
 * the local player's data.
 */
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Frameworks.Statistics;
using Zaltanix.Messaging;
using Zaltanix.Rings.Base.Warehouses;
using Zaltanix.Rings.Gameplay.Effect;
using Zaltanix.Rings.Inventories;
using Zaltanix.Rings.Items;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Rings.Systems.ExplorerSystem;
using Zaltanix.Rings.Systems.PotionsSystem;
using Zaltanix.RPG.Stats;
using zaltanix.core.model.character;
using zaltanix.corebase;
using zaltanix.coreserver.calls.inventoryService;
using zaltanix.buildings;
using Zaltanix.Rings.RingItemSystems;
using Rings.System.SkillSystems;
using Zaltanix.Rings.Base.Merchant;
using UnityEngine;
using Zenject;
using zaltanix.corebase;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Base.Systems;

namespace Zaltanix.Rings.Base
{
	public class DIRingsGameStaticModelInstaller : MonoInstaller
    {

		/// <summary>
		/// Created when the installer object is constructed, before InstallBindings runs; the
		/// localplayer bindings and every warehouse binding below draw on this one object.
		/// </summary>
		RingsGameDynamicModel ringsGameDynamicModel = new RingsGameDynamicModel();

        public override void InstallBindings()
        {
            Container.Bind<RingsCharacterFactory>().AsSingle();

            // Both static-model bindings use AsSingle on the same concrete type, so
            // IGameStaticModel and RingsGameStaticModel resolve to one shared object.
            Container.Bind<IGameStaticModel>().To<RingsGameStaticModel>().AsSingle();
            Container.Bind<RingsGameStaticModel>().AsSingle();



			Container.Bind<RingsGameDynamicModel>().WithId("localplayer").FromInstance(ringsGameDynamicModel).AsCached();
			// This binding has no id or scope, so it is transient: each unnamed injection, like
			// each object from the factory below, is a new model separate from the localplayer
			// one.
			Container.Bind<RingsGameDynamicModel>();
			Container.BindFactory<RingsGameDynamicModel, RingsGameDynamicModel.Factory>();



			Container.Bind<IGameDynamicModel>().WithId("localplayer").FromInstance(ringsGameDynamicModel).AsCached();

			Container.Bind<IGameDynamicModel>().To<RingsGameDynamicModel>();


			// Each warehouse is read from the model once, here; if the model later replaced a
			// warehouse member, these bindings would still hand out the object read at install
			// time.
			Container.Bind<IWarehouse<zaltanix.buildings.Building>>().FromInstance(ringsGameDynamicModel.buildingsWarehouse);
			Container.Bind<IWarehouse<zaltanix.core.model.character.Character>>().FromInstance(ringsGameDynamicModel.characterWarehouse);
			// The character warehouse is bound under three types, so all three requests get the
			// same object; the item warehouse below is shared the same way.
			Container.Bind<IWarehouse<RingsCharacterModel>>().FromInstance(ringsGameDynamicModel.characterWarehouse);
			Container.Bind<RingsCharacterWarehouse>().FromInstance(ringsGameDynamicModel.characterWarehouse);
            Container.Bind<IWarehouse<Inventory>>().FromInstance(ringsGameDynamicModel.inventoryWarehouse);
			Container.Bind<RingsInventoryWarehouse>().FromInstance(ringsGameDynamicModel.inventoryWarehouse);
			Container.Bind<IWarehouse<Item>>().FromInstance(ringsGameDynamicModel.itemWarehouse);
			Container.Bind<IWarehouse<RingsItem>>().FromInstance(ringsGameDynamicModel.itemWarehouse);
            Container.Bind<ItemRing>();

			Container.Bind<IWarehouse<ItemRing>>().FromInstance(ringsGameDynamicModel.itemRingWarehouse);
			// RingsItemWarehouse comes from itemWarehouse, not from itemRingWarehouse.
			Container.Bind<RingsItemWarehouse>().FromInstance(ringsGameDynamicModel.itemWarehouse);
			Container.Bind<MerchantWarehouse>().FromInstance(ringsGameDynamicModel.merchantWarehouse);
			Container.BindFactory<MerchantShopModel, MerchantShopModel.Factory>();

			Container.Bind<IWarehouse<QuestGroup>>().FromInstance(ringsGameDynamicModel.questGroupWarehouse);
			Container.Bind<IWarehouse<Quest>>().FromInstance(ringsGameDynamicModel.questsWarehouse);
			Container.Bind<IWarehouse<Zaltanix.Core.Game.Base.Model.Progress.Progress>>().FromInstance(ringsGameDynamicModel.progressWarehouse);
			Container.Bind<IWarehouse<Statistic>>().FromInstance(ringsGameDynamicModel.statisticsWarehouse);

			Container.Bind<SkillSystem>();
			Container.Bind<SkillImproveCall>();

			Container.Bind<zaltanix.core.model.character.Character>().To<RingsCharacterModel>();


            Container.Bind<ModelFactory>().AsSingle();
			Container.Bind<EffectControllerFactory>().AsSingle();
			Container.Bind<StatModifierFactory>().AsSingle();


			Container.BindFactory<Chat.RingsCallGetHistory, Chat.RingsCallGetHistory.Factory>().NonLazy();
			// Without a scope this is transient, separate from the AsSingle RingsCharacterFactory
			// binding at the top.
			Container.Bind<ICharacterFactory<Character, CharacterStaticModel, CharacterDynamicModel>>().To<RingsCharacterFactory>();
            Container.Bind<CallSwap>();
			Container.Bind<CallMove>();
			Container.Bind<CallRemove>();
			Container.Bind<RingItemSystem>();
			Container.Bind<PotionSystem>();
			Container.Bind<ExplorerSystem>();

		}
         
    }


}
