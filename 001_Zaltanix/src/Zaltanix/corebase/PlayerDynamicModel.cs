using Newtonsoft.Json;

namespace zaltanix.corebase
{
	/// <summary>
	/// A player the local player knows of (a friend, a rival): id, nick and level.
	/// </summary>
	public class PlayerDynamicModel
	{
		[JsonProperty]
		public string id;
		[JsonProperty]
		public string nick;
		[JsonProperty]
		public int level;
	}
}
