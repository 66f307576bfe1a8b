using Newtonsoft.Json;

namespace Zaltanix.Core.Game.Base.Model.IncrementalSales
{
	/// <summary>
	/// A sale offered in steps: the packs of its steps, the step the player is at, and when it ends.
	/// </summary>
	public class IncrementalSaleDynamicModel
	{
		[JsonProperty]
		public string id;
		[JsonProperty]
		public string[] in_apps = new string[0];
		[JsonProperty]
		public int step;
		[JsonProperty]
		public int end_time;
	}
}
