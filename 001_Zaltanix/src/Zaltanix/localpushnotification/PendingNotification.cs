using System;

namespace zaltanix.localpushnotification
{
	// A local push notification a generator wants shown at fireDate; id and scheduled are set once it is handed to
	// the LocalPushNotificationApi.
	public class PendingNotification
	{
		public string ticker;
		public string title;
		public string message;
		public string action;
		public DateTime fireDate;
		public int id;
		public bool scheduled;

		public PendingNotification(string ticker, string title, string message, string action, DateTime fireDate, int id, bool scheduled)
		{
			this.ticker = ticker;
			this.title = title;
			this.message = message;
			this.action = action;
			this.fireDate = fireDate;
			this.id = id;
			this.scheduled = scheduled;
		}
	}
}
