namespace Zaltanix.Core.Analytics
{
	// An analytics event; its ToString says its kind and values.
	public abstract class AnalyticsEvent
	{
	}
}
