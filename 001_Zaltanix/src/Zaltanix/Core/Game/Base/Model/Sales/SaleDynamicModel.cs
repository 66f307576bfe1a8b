using Newtonsoft.Json;

namespace Zaltanix.Core.Game.Base.Model.Sales
{
	/// <summary>
	/// A sale offered to the player: the pack sold and when the offer starts and ends.
	/// </summary>
	public class SaleDynamicModel
	{
		[JsonProperty]
		public string id;
		[JsonProperty]
		public string in_app;
		[JsonProperty]
		public int start_time;
		[JsonProperty]
		public int end_time;
	}
}
