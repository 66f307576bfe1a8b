using Newtonsoft.Json;
using UniRx;

namespace zaltanix.core.model.character
{
	/// <summary>
	/// A character of the player: its template, level, experience and the ids of its inventories. The level is
	/// reactive, so the character's stats follow it.
	/// </summary>
	public class CharacterDynamicModel
	{
		[JsonProperty]
		public string id;
		[JsonProperty]
		public string templateId;
		[JsonProperty]
		public int xp;
		[JsonProperty]
		public string[] inventories = new string[0];

		[JsonIgnore]
		public ReactiveProperty<int> rxLevel = new ReactiveProperty<int>();

		[JsonProperty]
		public int level
		{
			get { return rxLevel.Value; }
			set { rxLevel.Value = value; }
		}
	}
}
