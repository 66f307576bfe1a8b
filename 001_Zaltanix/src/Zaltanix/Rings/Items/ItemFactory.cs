/*
 * Builds RingsItemStaticModel instances from one modifier or from a list of them, logging an error
 * when given null.
 */
using System.Collections.Generic;
using Zaltanix.ExtensionMethods;
using Zaltanix.RPG.Stats;
using zaltanix.corebase;

namespace Zaltanix.Rings.Items
{
	
	public class ItemFactory
	{
		
		public ItemFactory()
		{
			
		}
		
		public static RingsItemStaticModel Create(List<StatModifier> modifiers)
		{
			if(modifiers.IsNull())
			{
				UnityEngine.Debug.LogError("#ItemFactory# trying to create an item with null list of modifiers");
			}
			
			
			// The caller's modifiers are copied into a new list, so later changes to that list do
			// not reach the item.
			List<StatModifier> mods = new List<StatModifier>();
			
			foreach(StatModifier modifier in modifiers)
			{
				mods.Add(modifier);
			}
			
			return new RingsItemStaticModel(mods);
		}
		
		public static RingsItemStaticModel Create(StatModifier modifier)
		{
			if(modifier.IsNull())
			{
				UnityEngine.Debug.LogError("#ItemFactory# trying to create an item with null modifier");
			}
			
			return new RingsItemStaticModel(modifier);
		}
	}
}
