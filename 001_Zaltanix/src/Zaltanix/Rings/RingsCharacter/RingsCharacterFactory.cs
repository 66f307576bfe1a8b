/*
 * Builds RingsCharacterModel instances from a character template and a dynamic model, resolving
 * the character's inventories by id from a warehouse; the two-argument overload uses the injected
 * default warehouses.
 */
using System.Collections.Generic;
using Zaltanix.Rings.Base.Warehouses;
using Zaltanix.Rings.Inventories;
using zaltanix.corebase;
using zaltanix.core.model.character;
using Zenject;
using Zaltanix.Rings.Base;

namespace Zaltanix.Rings.RingsCharacter
{
    public class RingsCharacterFactory : ICharacterFactory<Character, CharacterStaticModel, CharacterDynamicModel>
    {
        [Inject]
        private IGameStaticModel gameModel;

        [Inject]
        private RingsInventoryWarehouse defaultInventoryWarehouse;

        [Inject]
        private RingsItemWarehouse defaultItemWarehouse;

        /// <summary>
        /// Maps each inventory id in dynamicModel.inventories to its Inventory, keyed by
        /// TemplateId; two inventories with the same TemplateId make Add throw. The template, the
        /// dynamic model and the game static model must be the Rings subtypes, or the casts throw
        /// InvalidCastException.
        /// </summary>
        public Character Create(CharacterStaticModel template, CharacterDynamicModel dynamicModel, RingsInventoryWarehouse inventoryWarehouse, RingsItemWarehouse itemsWarehouse)
        {
			Dictionary<string, Inventory> inventories = new Dictionary<string, Inventory>();
            foreach (string inventoryId in dynamicModel.inventories)
            {
                Inventory inventory = inventoryWarehouse.Find(inventoryId);
				inventories.Add(inventory.TemplateId, inventory);
			}

            RingsGameStaticModel gameRings = (RingsGameStaticModel)gameModel;
			Character character = new RingsCharacterModel((RingsCharacterStaticModel)template, (RingsCharacterDynamicModel)dynamicModel, gameModel.GetLeveling(), inventories, gameRings.RingsItemBonusCalculator);
			return character;
		}

        public Character Create(CharacterStaticModel template, CharacterDynamicModel dynamicModel)
        {
            return Create(template, dynamicModel, defaultInventoryWarehouse, defaultItemWarehouse);
        }
    }
}
