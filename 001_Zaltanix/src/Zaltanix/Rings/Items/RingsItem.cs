/*
 * Sets up an item from its static and dynamic models: Init stores both, resolves the type and
 * categories through EnumBaseType, and builds the stat modifiers last. Each run of
 * CreateAndSetModifiers replaces the previous modifier list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Zaltanix.Rings.Base;
using zaltanix.corebase;
using Zaltanix.RPG.Stats;
using Zaltanix.Lang;
using Zaltanix.Rings.RPG;

using Random = UnityEngine.Random;

namespace Zaltanix.Rings.Items
{
	public class RingsItem : zaltanix.corebase.Item
	{
		public RingsItem()
		{
		}
		
		public override void Init(zaltanix.corebase.ItemStaticModel template, zaltanix.corebase.ItemDynamicModel data)
		{
			Template = template;
			Template = template;
			Data = data;
			
			Type = EnumBaseType.Parse<zaltanix.corebase.ItemType, RingsItemType>(template.type);
			
			Categories = EnumBaseType.Parse<zaltanix.corebase.ItemCategory, RingsItemCategory>(template.Categories);
			
			CreateAndSetModifiers();
		}
		
		protected override void CreateAndSetModifiers()
		{
			StatModifierFactory statModifiersFactory = new StatModifierFactory();
			
			modifiers = new List<StatModifier>();
			
			// StatsModified and StatsModifiedValues are parallel arrays, where entry i of the
			// values array belongs to stat i, so the values array must be at least as long as the
			// names array.
			int count = StatsModified.Length;
			
			string [] statsModified = StatsModified;
			string [] statsModifiedValues = StatsModifiedValues;
			
			for (int i = 0; i < count; i++)
			{
				// Empty names and names resolving to NONE produce no modifier, so the list can be
				// shorter than the arrays.
				if(string.IsNullOrEmpty(statsModified[i]))
				{
					continue;
				}
				
				StatType statType = EnumBaseType.Parse<StatType, RingsStatType>(statsModified[i]);
				
				if(statType != StatType.NONE)
				{
					StatModifier statModifier = statModifiersFactory.Parse(statsModifiedValues[i], statType, false, false, EStatValueType.BASE);
					modifiers.Add(statModifier);
				}
			}
		}
	}
}
