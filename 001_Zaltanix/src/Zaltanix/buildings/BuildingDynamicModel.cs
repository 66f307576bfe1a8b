using Newtonsoft.Json;

namespace zaltanix.buildings
{
	/// <summary>
	/// A building of the player: its level and place on the island, whether it is being built (since when) or boosted
	/// (until when), and the resources it has produced and not yet given (since the last production).
	/// </summary>
	public class BuildingDynamicModel
	{
		[JsonProperty]
		public string id;
		[JsonProperty]
		public string templateId;
		[JsonProperty]
		public int level;
		[JsonProperty]
		public int position;
		[JsonProperty]
		public int bIsBuilding;
		[JsonProperty]
		public int buildStartTime;
		[JsonProperty]
		public int bIsBoosted;
		[JsonProperty]
		public int boostEndTime;
		[JsonProperty]
		public int lastProductionTime;
		[JsonProperty]
		public int stored;
	}
}
