using Newtonsoft.Json;

namespace zaltanix.corebase
{
	/// <summary>
	/// An exchange inside the game: an amount of one resource buys an amount of another.
	/// </summary>
	public class InGameStaticModel
	{
		[JsonProperty]
		public readonly string id;
		[JsonProperty]
		public readonly string resource;
		[JsonProperty]
		public readonly int amount;
		[JsonProperty]
		public readonly string result_resource;
		[JsonProperty]
		public readonly int amount_result;
	}
}
