using Newtonsoft.Json;

namespace zaltanix.coreserver.friends
{
	/// <summary>
	/// A friend of the player (or a player suggested as one), as the server tells of them.
	/// </summary>
	public class Friend
	{
		[JsonProperty("nick")]
		public string Nick { get; set; }

		[JsonProperty("avatar")]
		public string Avatar { get; set; }

		[JsonProperty("level")]
		public int Level { get; set; }

		[JsonProperty("last_connection")]
		public int LastConnection { get; set; }

		[JsonProperty("today_gifted")]
		public bool todayGifted { get; set; }
	}
}
