using Newtonsoft.Json;

namespace Zaltanix.Core.Game.Base.Model.Quests
{
	/// <summary>
	/// A quest given to the player: how far each of its goals is, and whether it is completed and its reward claimed.
	/// </summary>
	public class QuestDynamicModel
	{
		[JsonProperty]
		public string id;
		[JsonProperty]
		public string template_id;
		[JsonProperty]
		public int[] progress = new int[0];
		[JsonProperty]
		public string[] visual_progress = new string[0];
		[JsonProperty]
		public bool is_completed;
		[JsonProperty]
		public bool is_claimed;
	}
}
