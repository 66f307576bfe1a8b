using System.Collections.Generic;
using zaltanix.corebase;
using Zaltanix.Core.Game.Base.Warehouses;
using Zenject;

namespace zaltanix.core.model.character
{
	/// <summary>
	/// Makes a character from its models, with the player's inventories it names (by their template id).
	/// </summary>
	public class CharacterFactory : ICharacterFactory<Character, CharacterStaticModel, CharacterDynamicModel>
	{
		[Inject]
		private IGameStaticModel gameStaticModel;

		[Inject]
		private IWarehouse<Inventory> inventoryWarehouse;

		public Character Create(CharacterStaticModel template, CharacterDynamicModel dynamicModel)
		{
			Dictionary<string, Inventory> inventories = new Dictionary<string, Inventory>();
			foreach (string inventoryId in dynamicModel.inventories)
			{
				Inventory inventory = inventoryWarehouse.Find(inventoryId);
				if (inventory != null)
					inventories[inventory.TemplateId] = inventory;
			}
			return new Character(template, dynamicModel, gameStaticModel.GetLeveling(), inventories);
		}
	}
}
