namespace Zaltanix.Kongregate.Analitics
{
	// The field names of the IapFails event (their default values are in IapFails.GetProps).
	public enum IapFailsFields
	{
		iap_id,
		fail_reason,
		receipt_id
	}
}
