using Newtonsoft.Json;

namespace zaltanix.corebase
{
	/// <summary>
	/// A chest the player holds: its template and when it opens.
	/// </summary>
	public class ChestModel
	{
		[JsonProperty]
		public string id;
		[JsonProperty]
		public string templateId;
		[JsonProperty]
		public int open_time;
	}
}
