using Newtonsoft.Json;

namespace Zaltanix.Core.Game.Base.Model.Quests
{
	/// <summary>
	/// A group of quests given together (the daily quests, ...), and the parameter of the manager that renews it.
	/// </summary>
	public class QuestGroupStaticModel
	{
		[JsonProperty]
		public readonly string id;
		[JsonProperty]
		public readonly string[] quests;
		[JsonProperty]
		public readonly string manager_parameter;
	}
}
