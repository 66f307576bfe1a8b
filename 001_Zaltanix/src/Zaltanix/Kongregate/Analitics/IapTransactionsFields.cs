namespace Zaltanix.Kongregate.Analitics
{
	// The field names of the IapTransactions event (their default values are in IapTransactions.GetProps).
	public enum IapTransactionsFields
	{
		iap_id,
		hard_currency_change,
		soft_currency_change,
		resources_change,
		type,
		local_currency_type,
		local_currency_cost,
		usd_cost,
		product_id,
		discount_percent,
		context_of_offer,
		receipt_id
	}
}
