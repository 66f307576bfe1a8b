using Newtonsoft.Json;

namespace zaltanix.corebase
{
	/// <summary>
	/// A kind of item: its type and categories, how it is crafted, the stats it modifies and what it sells for.
	/// </summary>
	public class ItemStaticModel
	{
		[JsonProperty]
		public readonly string id;
		[JsonProperty]
		public readonly string type;
		[JsonProperty]
		public readonly string definition_key;
		[JsonProperty]
		private string[] categories;
		[JsonProperty]
		public readonly int stack_size = 1;
		[JsonProperty]
		public readonly int sell_price;
		[JsonProperty]
		public readonly string crafting_currency;
		[JsonProperty]
		public readonly int crafting_cost;
		[JsonProperty]
		private string[] crafting_materials;
		[JsonProperty]
		private int[] crafting_amount;
		[JsonProperty]
		private string[] crafting_stats;
		[JsonProperty]
		private int[] crafting_stats_amount;
		[JsonProperty]
		private string[] stats_modified;
		[JsonProperty]
		private string[] stats_modified_values;
		[JsonProperty]
		private string[] find_in_levels;

		[JsonIgnore]
		public string[] Categories
		{
			get { return categories ?? new string[0]; }
		}

		[JsonIgnore]
		public int SellPrice
		{
			get { return sell_price; }
		}

		[JsonIgnore]
		public string[] CraftingMaterials
		{
			get { return crafting_materials ?? new string[0]; }
		}

		[JsonIgnore]
		public int[] CraftingAmount
		{
			get { return crafting_amount ?? new int[0]; }
		}

		[JsonIgnore]
		public string[] CraftingStats
		{
			get { return crafting_stats ?? new string[0]; }
		}

		[JsonIgnore]
		public int[] CraftingStatsAmount
		{
			get { return crafting_stats_amount ?? new int[0]; }
		}

		[JsonIgnore]
		public string[] StatsModified
		{
			get { return stats_modified ?? new string[0]; }
		}

		[JsonIgnore]
		public string[] StatsModifiedValues
		{
			get { return stats_modified_values ?? new string[0]; }
		}

		[JsonIgnore]
		public string[] FindInLevels
		{
			get { return find_in_levels ?? new string[0]; }
		}
	}
}
