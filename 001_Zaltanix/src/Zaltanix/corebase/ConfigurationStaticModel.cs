using Newtonsoft.Json;

namespace zaltanix.corebase
{
	/// <summary>
	/// The game's settings that come with the static data.
	/// </summary>
	public class ConfigurationStaticModel
	{
		[JsonProperty]
		public readonly string[] gift_resources;
		[JsonProperty]
		public readonly string[] gift_values;
		[JsonProperty]
		public readonly bool video_ads_enabled;
		[JsonProperty]
		public readonly int max_daily_video_ads;
		[JsonProperty]
		public readonly string[] video_ad_providers_order;
		[JsonProperty]
		public readonly int tower_lock_time;
	}
}
