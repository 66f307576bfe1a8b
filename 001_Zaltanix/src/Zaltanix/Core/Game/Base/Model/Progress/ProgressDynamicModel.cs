using Newtonsoft.Json;

namespace Zaltanix.Core.Game.Base.Model.Progress
{
	/// <summary>
	/// The player's progress in one line of the game (a zone at a difficulty, the tutorial, ...), kept by its template
	/// id: how far the player got.
	/// </summary>
	public class ProgressDynamicModel
	{
		[JsonProperty]
		public string id;
		[JsonProperty]
		public int currentLevel;
	}
}
