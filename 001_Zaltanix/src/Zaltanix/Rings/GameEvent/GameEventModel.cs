using UnityEngine;
using zaltanix.coreserver.calls;

namespace Zaltanix.Rings.GameEvent {
	/// <summary>
	/// A plain data record for a game event: its type, start and end dates as strings, and related
	/// gacha and mission identifiers.
	/// </summary>
	public class GameEventModel {
		public string start_date;
		public string type;
		public string end_date;
		public string winners_gacha;
		public string losers_gacha;
		public string daily_mission_id;
		public string global_mission_id;
	}
}
