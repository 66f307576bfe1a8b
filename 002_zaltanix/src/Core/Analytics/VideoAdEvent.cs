namespace Zaltanix.Core.Analytics
{
	// What happened with a rewarded video ad, where it was offered and which ad network showed it.
	public class VideoAdEvent : AnalyticsEvent
	{
		public enum VIDEO_AD_EVENT_ACTION
		{
			Available,
			NoVideos,
			MaxVideos,
			Saw,
			Cancelled
		}

		public readonly VIDEO_AD_EVENT_ACTION action;
		public readonly string context;
		public readonly string adProviderId;

		public VideoAdEvent(VIDEO_AD_EVENT_ACTION action, string context, string adProviderId)
		{
			this.action = action;
			this.context = context;
			this.adProviderId = adProviderId;
		}

		public override string ToString()
		{
			return "video ad " + action + (context != null ? " in " + context : "") + (adProviderId != null ? " by " + adProviderId : "");
		}
	}
}
