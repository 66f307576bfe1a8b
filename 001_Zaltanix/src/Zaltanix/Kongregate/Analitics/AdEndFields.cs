namespace Zaltanix.Kongregate.Analitics
{
	// The field names of the AdEnd event (their default values are in AdEnd.GetProps).
	public enum AdEndFields
	{
		reward,
		ad_type,
		context_of_offer
	}
}
