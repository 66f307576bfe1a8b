namespace Zaltanix.Kongregate.Analytics.Fields
{
	// The field names of the BackgroundVisits event (their default values are in BackgroundVisits.GetProps).
	public enum BackgroundVisitsFields
	{
		foreground_time,
		last_skew_refresh_time
	}
}
