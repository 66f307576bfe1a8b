using Newtonsoft.Json;

namespace Zaltanix.Core.Game.Arenas
{
	/// <summary>
	/// An arena league: the players whose elo is in its range fight in it.
	/// </summary>
	public class ArenaStaticModel
	{
		[JsonProperty]
		public readonly string id;
		[JsonProperty]
		public readonly int min_elo;
		[JsonProperty]
		public readonly int max_elo;
	}
}
