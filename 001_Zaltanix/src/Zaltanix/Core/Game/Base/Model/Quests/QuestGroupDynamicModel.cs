using Newtonsoft.Json;

namespace Zaltanix.Core.Game.Base.Model.Quests
{
	/// <summary>
	/// A group of quests given to the player: the ids of its quests and when it was given.
	/// </summary>
	public class QuestGroupDynamicModel
	{
		[JsonProperty]
		public string id;
		[JsonProperty]
		public string[] quests = new string[0];
		[JsonProperty]
		public int started_time;
	}
}
