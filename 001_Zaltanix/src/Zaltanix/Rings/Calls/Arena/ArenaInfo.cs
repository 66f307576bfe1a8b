/*
 * Json.NET shapes for arena data: the last refresh time, the rivals, and each rival's characters.
 * ObjectCreationHandling.Replace makes deserialization replace the default empty lists instead of
 * adding to them.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Zaltanix.Rings.Calls.Arena
{
	public class ArenaInfo
	{
		public int last_refresh_time;
		[JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
		public List<ArenaRival> rivals = new List<ArenaRival>();

		/// <summary>
		/// Private but still serialized because of JsonProperty. It holds seconds, default 600,
		/// which RefreshTime exposes as a TimeSpan of 10 minutes.
		/// </summary>
		[JsonProperty]
		private int refreshTime = 600;

		public TimeSpan RefreshTime {
			get {
				return new TimeSpan (0, 0, refreshTime);
			}
		}
	}

	public class ArenaRival
	{
		public string id;
		public string nick;
		public int level;
		public string avatar;
		public int elo;
		public bool defeated;
		public string arena_rank;
		[JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
		public List<ArenaRivalCharacter> characters = new List<ArenaRivalCharacter>();
	}

	public class ArenaRivalCharacter
	{
		public string staticId;
		public string dynamicId;
		public int level;
		public int rarity;
	}
}
