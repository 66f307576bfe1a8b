using Newtonsoft.Json;

namespace zaltanix.corebase
{
	/// <summary>
	/// A player's item: its template, how many of it, its level and its place in its inventory.
	/// </summary>
	public class ItemDynamicModel
	{
		[JsonProperty]
		public string id;
		[JsonProperty]
		public string templateId;
		[JsonProperty]
		public int quantity;
		[JsonProperty]
		public int level;
		[JsonProperty]
		public int position;
	}
}
