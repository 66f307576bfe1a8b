using Newtonsoft.Json;

namespace zaltanix.corebase
{
	/// <summary>
	/// A leveling curve: how far (0 to 1) between its first and last value a stat is, along the levels.
	/// </summary>
	public class LevelingStaticModel
	{
		[JsonProperty]
		public readonly string id;
		[JsonProperty]
		private float[] curve;

		[JsonIgnore]
		public float[] Curve
		{
			get { return curve; }
		}
	}
}
