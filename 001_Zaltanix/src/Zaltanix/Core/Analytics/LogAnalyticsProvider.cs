using System.Collections.Generic;
using UnityEngine;

namespace Zaltanix.Core.Analytics
{
	// No analytics service here: it keeps every event sent, in order, and writes each one to the log.
	public class LogAnalyticsProvider : IAnalyticsProvider
	{
		private readonly List<AnalyticsEvent> sentEvents = new List<AnalyticsEvent>();

		public List<AnalyticsEvent> SentEvents
		{
			get { return sentEvents; }
		}

		public void SendEvent(AnalyticsEvent analyticsEvent)
		{
			if (analyticsEvent == null)
			{
				return;
			}
			sentEvents.Add(analyticsEvent);
			Debug.Log("Analytics: " + analyticsEvent);
		}
	}
}
