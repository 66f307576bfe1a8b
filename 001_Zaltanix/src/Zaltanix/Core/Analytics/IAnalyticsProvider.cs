namespace Zaltanix.Core.Analytics
{
	// Where the game sends its analytics events.
	public interface IAnalyticsProvider
	{
		void SendEvent(AnalyticsEvent analyticsEvent);
	}
}
