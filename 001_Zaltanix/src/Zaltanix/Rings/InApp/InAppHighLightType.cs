namespace Zaltanix.Rings.InApp
{
	// The label a pack of the shop carries.
	public enum InAppHighLightType
	{
		NONE,
		MOST_SELLED,
		BEST_PRICE
	}
}
