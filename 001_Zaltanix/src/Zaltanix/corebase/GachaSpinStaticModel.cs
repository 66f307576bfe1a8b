using Newtonsoft.Json;

namespace zaltanix.corebase
{
	/// <summary>
	/// A summon: what one spin costs and the rarities it can give.
	/// </summary>
	public class GachaSpinStaticModel
	{
		[JsonProperty]
		public readonly string id;
		[JsonProperty]
		public readonly string resource;
		[JsonProperty]
		public readonly int amount;
		[JsonProperty]
		public readonly string rarity_range;
	}
}
