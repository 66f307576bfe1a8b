namespace Zaltanix.Kongregate.Analitics
{
	// The field names of the AdStart event (their default values are in AdStart.GetProps).
	public enum AdStartFields
	{
		is_optional,
		ad_type,
		context_of_offer
	}
}
