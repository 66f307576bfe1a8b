namespace Zaltanix.Rings.InApp
{
	public enum InAppHighLightType
	{
		NONE,
		BEST_PRICE,
		MOST_SELLED
	}
}
