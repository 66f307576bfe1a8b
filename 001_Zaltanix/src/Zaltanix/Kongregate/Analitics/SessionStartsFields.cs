namespace Zaltanix.Kongregate.Analitics
{
	// The field names of the SessionStarts event (their default values are in SessionStarts.GetProps).
	public enum SessionStartsFields
	{
		is_from_background
	}
}
