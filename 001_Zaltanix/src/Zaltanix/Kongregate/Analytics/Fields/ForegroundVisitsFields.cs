namespace Zaltanix.Kongregate.Analytics.Fields
{
	// The field names of the ForegroundVisits event (their default values are in ForegroundVisits.GetProps).
	public enum ForegroundVisitsFields
	{
		background_time,
		last_skew_refresh_time
	}
}
