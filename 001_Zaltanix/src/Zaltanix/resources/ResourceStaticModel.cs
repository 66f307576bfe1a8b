using Newtonsoft.Json;

namespace zaltanix.resources
{
	/// <summary>
	/// A resource of the game (gold, gems, ...): whether it is the premium one, the least its warehouse holds, and what
	/// a missing amount costs in the premium resource, by ranges of amount. Waiting time converts to premium as the
	/// resource "time" (in seconds).
	/// </summary>
	public class ResourceStaticModel
	{
		[JsonProperty]
		public readonly string id;
		[JsonProperty]
		public readonly bool premium;
		[JsonProperty]
		public readonly int min_warehouse_capacity;
		[JsonProperty]
		public readonly bool interpolate_conversion;
		[JsonProperty]
		public readonly int[] premium_conversion_range;
		[JsonProperty]
		public readonly int[] premium_conversion_value;
	}
}
