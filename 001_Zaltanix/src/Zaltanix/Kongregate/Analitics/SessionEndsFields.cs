namespace Zaltanix.Kongregate.Analitics
{
	// The field names of the SessionEnds event (their default values are in SessionEnds.GetProps).
	public enum SessionEndsFields
	{
		session_length_seconds,
		session_end_time,
		did_crash
	}
}
