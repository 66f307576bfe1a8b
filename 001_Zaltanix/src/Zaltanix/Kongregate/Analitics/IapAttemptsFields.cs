namespace Zaltanix.Kongregate.Analitics
{
	// The field names of the IapAttempts event (their default values are in IapAttempts.GetProps).
	public enum IapAttemptsFields
	{
		iap_id,
		type,
		local_currency_type,
		local_currency_cost,
		usd_cost,
		product_id,
		discount_percent,
		context_of_offer
	}
}
