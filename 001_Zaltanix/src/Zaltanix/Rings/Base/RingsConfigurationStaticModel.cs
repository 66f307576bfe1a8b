/*
 * Extends the base configuration with Rings thresholds: unlock levels for rings, friends, bosses,
 * the gold and tech mines and the explorer, limits on friends, and the explorer's level cap.
 * JsonProperty lets Json.NET set these readonly fields, and a field missing from the JSON stays 0.
 */
using zaltanix.corebase;
using Newtonsoft.Json;

using UnityEngine;

namespace Zaltanix.Rings.Base
{

	public class RingsConfigurationStaticModel : ConfigurationStaticModel
	{


		[JsonProperty]
		public readonly int rings_unlock_level;

		[JsonProperty]
		public readonly int friends_unlock_level;

		[JsonProperty]
		public readonly int bosses_unlock_level;

		[JsonProperty]
		public readonly int gold_mine_unlock_level;

		[JsonProperty]
		public readonly int tech_mine_unlock_level;

		[JsonProperty]
		public readonly int max_friends_per_day;

		[JsonProperty]
		public readonly int max_friends_allowed;

		[JsonProperty]
		public readonly int explorer_max_level;

		[JsonProperty]
		public readonly int explorer_unlock_level;









	}
}
