/*
 * Holds an item's stat modifiers, set once by the internal constructors that ItemFactory calls,
 * and its sell prices.
 */
using System.Collections.Generic;
using Zaltanix.RPG.Stats;
using Newtonsoft.Json;

namespace Zaltanix.Rings.Items
{
	
	public class RingsItemStaticModel : zaltanix.corebase.ItemStaticModel
	{
		
		[JsonProperty]
		private int [] sell_price;
		
		public List<StatModifier> modifiers{get;private set;}
		
		internal RingsItemStaticModel(List<StatModifier> modifiers)
		{
			this.modifiers = modifiers;
		}
		
		internal RingsItemStaticModel(StatModifier modifier)
		{
			this.modifiers = new List<StatModifier>(){modifier};
		}
		
		/// <summary>
		/// Returns a copy of sell_price, which Json.NET fills through the JsonProperty attribute,
		/// so callers cannot change the stored prices.
		/// </summary>
		[JsonIgnore]
		public int [] SellPrice
		{
			get
			{
				return (int[])sell_price.Clone();
			}
		}
		
	}
}
