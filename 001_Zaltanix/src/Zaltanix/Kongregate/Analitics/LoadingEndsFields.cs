namespace Zaltanix.Kongregate.Analitics
{
	// The field names of the LoadingEnds event (their default values are in LoadingEnds.GetProps).
	public enum LoadingEndsFields
	{
		load_time_ms,
		loading_type
	}
}
