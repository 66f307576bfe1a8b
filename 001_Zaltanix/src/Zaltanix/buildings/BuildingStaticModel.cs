using Newtonsoft.Json;

namespace zaltanix.buildings
{
	/// <summary>
	/// A kind of building. Most values are by level (index 0 is the building just made): what building or upgrading
	/// costs (up to two resources) and takes, the experience it gives, the resource it produces by hour and how much of
	/// it it stores. Boosting multiplies its production for a while. The main building is the one the player starts
	/// the island with.
	/// </summary>
	public class BuildingStaticModel
	{
		[JsonProperty]
		public readonly string id;
		[JsonProperty]
		public readonly string name;
		[JsonProperty]
		public readonly bool main;
		[JsonProperty]
		public readonly int max_level;
		[JsonProperty]
		public readonly string[] build_resource_1 = new string[0];
		[JsonProperty]
		public readonly int[] build_cost_1 = new int[0];
		[JsonProperty]
		public readonly string[] build_resource_2 = new string[0];
		[JsonProperty]
		public readonly int[] build_cost_2 = new int[0];
		[JsonProperty]
		public readonly int[] build_duration = new int[0];
		[JsonProperty]
		public readonly int[] xp = new int[0];
		[JsonProperty]
		public readonly string[] resource_produced = new string[0];
		[JsonProperty]
		public readonly int[] resource_production = new int[0];
		[JsonProperty]
		public readonly int[] resource_storage = new int[0];
		[JsonProperty]
		public readonly bool produce_when_full;
		[JsonProperty]
		public readonly string boost_resource;
		[JsonProperty]
		public readonly int boost_cost;
		[JsonProperty]
		public readonly int boost_duration;
		[JsonProperty]
		public readonly int boost_factor = 1;
	}
}
