namespace Zaltanix.Kongregate.Analitics
{
	// The field names of the EconomyTransactions event (their default values are in EconomyTransactions.GetProps).
	public enum EconomyTransactionsFields
	{
		type,
		resources_summary,
		hard_currency_change,
		soft_currency_change,
		resources_change,
		context_of_offer
	}
}
