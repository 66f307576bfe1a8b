using System.Collections.Generic;
using Zaltanix.RPG.Stats;

namespace zaltanix.corebase
{
	/// <summary>
	/// An item of the player: its template (static model) and its data (dynamic model), with the stat modifiers it
	/// gives at its level. When the data comes again from the server at another level, the item needs a refresh.
	/// </summary>
	public abstract class Item
	{
		protected List<StatModifier> modifiers = new List<StatModifier>();

		private ItemDynamicModel data;
		private int modifiersLevel;

		public ItemStaticModel Template { get; set; }

		public ItemType Type { get; set; }

		public ItemCategory[] Categories { get; set; }

		public ItemDynamicModel Data
		{
			get { return data; }
			set
			{
				data = value;
				if (data != null)
					modifiersLevel = data.level;
			}
		}

		public string Id
		{
			get { return Data.id; }
			set { Data.id = value; }
		}

		public string TemplateId
		{
			get { return Data.templateId; }
		}

		public int Level
		{
			get { return Data.level; }
		}

		public int Quantity
		{
			get { return Data.quantity; }
			set { Data.quantity = value; }
		}

		public IEnumerable<StatModifier> Modifiers
		{
			get { return modifiers; }
		}

		public string DescriptionKey
		{
			get { return Template.definition_key; }
		}

		public int StackSize
		{
			get { return Template.stack_size; }
		}

		public bool IsStackable
		{
			get { return Template.stack_size > 1; }
		}

		public string[] CraftingMaterials
		{
			get { return Template.CraftingMaterials; }
		}

		public int[] CraftingAmount
		{
			get { return Template.CraftingAmount; }
		}

		public string[] CraftingStats
		{
			get { return Template.CraftingStats; }
		}

		public int[] CraftingStatsAmount
		{
			get { return Template.CraftingStatsAmount; }
		}

		public string[] StatsModified
		{
			get { return Template.StatsModified; }
		}

		public string[] StatsModifiedValues
		{
			get { return Template.StatsModifiedValues; }
		}

		public bool NeedRefresh
		{
			get { return Data != null && Data.level != modifiersLevel; }
		}

		public int GetCraftingCost()
		{
			return Template.crafting_cost;
		}

		public string GetCraftingCurrency()
		{
			return Template.crafting_currency;
		}

		public void LevelUp()
		{
			Data.level++;
			DoRefresh();
		}

		public void DoRefresh()
		{
			modifiersLevel = Data.level;
			CreateAndSetModifiers();
		}

		public abstract void Init(ItemStaticModel template, ItemDynamicModel data);

		protected abstract void CreateAndSetModifiers();
	}
}
