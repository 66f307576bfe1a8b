using System.Collections.Generic;
using UnityEngine;
using zaltanix.corebase;
using Zaltanix.RPG.Stats;

namespace zaltanix.core.model.character
{
	/// <summary>
	/// A character of the player: its template and data, its stats at its level (each between the template's first and
	/// last value, along a leveling curve) and the items it has equipped from its inventories.
	/// </summary>
	public class Character
	{
		protected Dictionary<string, LevelingStaticModel> leveling;

		protected Dictionary<string, Inventory> inventories;

		protected StatsCollection statsCollection = new StatsCollection(new IStat[0]);

		public List<Item> equipedItems = new List<Item>();

		private CharacterDynamicModel data;

		public Character(CharacterStaticModel staticModel, CharacterDynamicModel dynamicModel, Dictionary<string, LevelingStaticModel> leveling, Dictionary<string, Inventory> inventories)
		{
			Template = staticModel;
			data = dynamicModel;
			this.leveling = leveling;
			this.inventories = inventories ?? new Dictionary<string, Inventory>();
			foreach (Inventory inventory in this.inventories.Values)
				equipedItems.AddRange(inventory.GetItems());
			SetupStats();
		}

		public CharacterStaticModel Template { get; set; }

		public CharacterDynamicModel Data
		{
			get { return data; }
		}

		public Character EvolutionTarget { get; set; }

		public IStat HP { get; set; }

		public string Id
		{
			get { return data.id; }
		}

		public string TemplateId
		{
			get { return data.templateId; }
		}

		public string staticId
		{
			get { return Template.id; }
		}

		public string Name
		{
			get { return Template.name; }
		}

		public int Rarity
		{
			get { return Template.rarity; }
		}

		public int MaxLevel
		{
			get { return Template.max_level; }
		}

		public int Level
		{
			get { return data.level; }
			set { data.level = value; }
		}

		public int ExperiencePoints
		{
			get { return data.xp; }
			set { data.xp = value; }
		}

		public string[] InventoriesIDs
		{
			get { return data.inventories; }
		}

		public virtual void SetupStats()
		{
			statsCollection.Clear();
			HP = new Stat(StatType.HP, CalculateStatValue(Template.HP, leveling[Template.hp_curve].Curve));
			statsCollection.AddStats(HP);
			List<Item> items = new List<Item>(equipedItems);
			UnEquipItems(items);
			EquipItems(items.ToArray());
		}

		// The value of a stat at the character's level: the curve tells how far it is, from 0 (first value) to 1
		// (last value), at each stretch of the levels up to the level cap.
		public float CalculateStatValue(int[] statLimits, float[] curve)
		{
			float first = statLimits[0];
			float last = statLimits[1];
			int index = Mathf.Clamp(Mathf.FloorToInt((float)(Level * curve.Length) / MaxLevel), 0, curve.Length - 1);
			return first + (last - first) * curve[index];
		}

		public float GetStatValue(StatType type)
		{
			return statsCollection.GetStat(type).GetCurrentValue();
		}

		public void EquipItem(Item item)
		{
			if (equipedItems.Contains(item))
				return;
			equipedItems.Add(item);
			foreach (StatModifier modifier in item.Modifiers)
				statsCollection.AddModifier(modifier);
		}

		public void UnEquipitem(Item item)
		{
			if (!equipedItems.Remove(item))
				return;
			foreach (StatModifier modifier in item.Modifiers)
				statsCollection.RemoveModifier(modifier);
		}

		public void EquipItems(Item[] items)
		{
			foreach (Item item in items)
				EquipItem(item);
		}

		public void UnEquipItems(List<Item> items)
		{
			foreach (Item item in items)
				UnEquipitem(item);
		}
	}
}
