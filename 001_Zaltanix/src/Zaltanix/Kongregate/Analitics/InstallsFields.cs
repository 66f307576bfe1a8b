namespace Zaltanix.Kongregate.Analitics
{
	// The field names of the Installs event (their default values are in Installs.GetProps).
	public enum InstallsFields
	{
		stub_field,
		utm_campaign,
		utm_source,
		utm_medium,
		utm_term,
		utm_content
	}
}
