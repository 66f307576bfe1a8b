using Newtonsoft.Json;

namespace Zaltanix.Core.Game.Base.Model.Quests
{
	/// <summary>
	/// A quest: the statistics it counts and the value each must reach, and its reward (resources and experience).
	/// </summary>
	public class QuestStaticModel
	{
		[JsonProperty]
		public readonly string id;
		[JsonProperty]
		public readonly string description;
		[JsonProperty]
		public readonly string[] goal_statistic;
		[JsonProperty]
		public readonly int[] goal_value;
		[JsonProperty]
		public readonly string[] reward_resource;
		[JsonProperty]
		public readonly int[] reward_amount;
		[JsonProperty]
		public readonly int xp;
	}
}
