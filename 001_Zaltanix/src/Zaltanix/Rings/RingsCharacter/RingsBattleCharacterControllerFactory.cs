/*
 * Builds battle character controllers from an existing character model, from a stored character id
 * with a level, or from a template id that has no stored player data. Every route makes a battle
 * model and loads a view from RingsCharactersPool by the template's view name. It then configures
 * the view with that model and passes the injected battle manager, model factory, skill manager
 * and message bus into the controller.
 */
using UnityEngine;
using System.Collections.Generic;
using Zenject;
using Zaltanix.Kernel;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Rings.Gameplay.Skill;
using Zaltanix.Rings.Battle;
using Zaltanix.Rings.Inventories;
using zaltanix.corebase;
using Zaltanix.Rings;
using Zaltanix.Rings.Base;

namespace Zaltanix.Rings.RingsCharacter
{
    public class RingsBattleCharacterControllerFactory
    {

        [Inject]
        public ModelFactory modelFactory;
        [Inject]
        public SkillManager skillManager;

        [Inject]
        private IWarehouse<RingsCharacterModel> characterWarehouse;
        [Inject]
        private RingsBattleCharacterModelFactory characterFactory;
        [Inject]
        private IMessageBusGlobalSubscriber messageDispatcher;
        [Inject]
        private zaltanix.corebase.IGameStaticModel gameStaticModel;
        [Inject]
        private BattleManager battleManager;
        [Inject]
        private RingsInventoryWarehouse inventoryWarehouse;

        public RingsBattleCharacterController CreateCharacterControllerByCharacterModel(RingsCharacterModel character, BattlePlayer bPlayer)
        {
            RingsBattleCharacterModel model = characterFactory.CreateByCharacterModel(character);
            RingsBattleCharacterView view = RingsCharactersPool._instance.Load(character.Template.view);
            view.Configure(model);
            RingsBattleCharacterController controller = new RingsBattleCharacterController(battleManager, bPlayer, model, modelFactory, skillManager, view, messageDispatcher);
            return controller;
        }

        public RingsBattleCharacterController CreateCharacterControllerByID(string ID, BattlePlayer bPlayer, int level)
        {
            // This warehouse lookup only supplies the view name. The battle model comes from
            // CreateByID, which does its own lookup and applies the given level.
            RingsCharacterModel character = characterWarehouse.Find(ID);
            RingsBattleCharacterModel model = characterFactory.CreateByID(ID, level);
            RingsBattleCharacterView view = RingsCharactersPool._instance.Load(character.Template.view);
            view.Configure(model);
            RingsBattleCharacterController controller = new RingsBattleCharacterController(battleManager, bPlayer, model, modelFactory, skillManager, view, messageDispatcher);
            return controller;
        }

        public RingsBattleCharacterController CreateCharacterControllerByTemplateID(string templateID, BattlePlayer bPlayer, bool isBoss, int level)
        {
            // The temporary id joins the template id, the UTC time, Time.time and a random number
            // from 0 to 99999, so repeated spawns of one template get differing ids in practice.
            string tempID = templateID + " -> " + System.DateTime.UtcNow.ToString() + Time.time + UnityEngine.Random.Range(0, 100000);
            RingsCharacterStaticModel staticModel = (RingsCharacterStaticModel)gameStaticModel.GetCharacter(templateID);
            // The dynamic data is a RingsCharacterDynamicModelFake, so no stored player progress
            // stands behind this character.
            RingsCharacterDynamicModel dynamicModel = new RingsCharacterDynamicModelFake(tempID, templateID);

            string[] skills = null;
            skills = staticModel.Skills;

            List<RingsSkillModel> testSkills = new List<RingsSkillModel>();
            foreach (string skill in skills)
            {
                // Each skill is built with null dynamic data, since there is no owned character to
                // read it from.
                testSkills.Add(modelFactory.GetSkillModel(skill, null));
            }
            // The character starts with no equipped inventory.
            Dictionary<string, Inventory> equippedInventory = new Dictionary<string, Inventory>();
            // This cast throws InvalidCastException if the injected static model is not a
            // RingsGameStaticModel.
            RingsGameStaticModel baseModel = (RingsGameStaticModel)this.gameStaticModel;
            RingsCharacterModel testcharacter = new RingsCharacterModel(staticModel, dynamicModel, gameStaticModel.GetLeveling(), equippedInventory, baseModel.RingsItemBonusCalculator);
            // Only this route can set isBoss; the model factory always passes false for the other
            // two routes.
            RingsBattleCharacterModel model = new RingsBattleCharacterModel(testcharacter, testSkills, isBoss, level);
            RingsBattleCharacterView view = RingsCharactersPool._instance.Load(staticModel.view);
            view.Configure(model);
            RingsBattleCharacterController controller = new RingsBattleCharacterController(battleManager, bPlayer, model, modelFactory, skillManager, view, messageDispatcher);
            return controller;
        }

       
    }
}
