using Newtonsoft.Json;

namespace Zaltanix.Core.Game.Base.Model.Statistics
{
	/// <summary>
	/// A statistic the server keeps of the player (battles won, gems spent, the day the account was made, ...): a
	/// number, or a text.
	/// </summary>
	public class StatisticsDynamicModel
	{
		[JsonProperty]
		public string id;
		[JsonProperty]
		public int value;
		[JsonProperty]
		public string text;
	}
}
