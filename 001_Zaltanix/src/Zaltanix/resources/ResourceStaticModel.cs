namespace zaltanix.resources
{
	// A resource of the game (gold, gems, energy...) as the static data describes it, with what it costs in the premium
	// currency to make up for a missing amount: premium_conversion_value[i] for up to premium_conversion_range[i] units.
	public class ResourceStaticModel
	{
		public string id;
		public bool interpolate_conversion;
		public int[] premium_conversion_range;
		public int[] premium_conversion_value;
	}
}
