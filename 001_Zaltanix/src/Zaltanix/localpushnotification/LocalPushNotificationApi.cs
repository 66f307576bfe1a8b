using System.Collections.Generic;
using UnityEngine;

namespace zaltanix.localpushnotification
{
	// Stands in for the device's local push notifications: there is no device here, so it keeps what is scheduled in a
	// list and logs each one.
	public class LocalPushNotificationApi : MonoBehaviour
	{
		public class ScheduledNotification
		{
			public int id;
			public string ticker;
			public string title;
			public string message;
			public string action;
			public float delaySeconds;
		}

		private readonly List<ScheduledNotification> scheduled = new List<ScheduledNotification>();
		private int lastId;

		public List<ScheduledNotification> Scheduled
		{
			get { return scheduled; }
		}

		public int CreateNotification(string ticker, string title, string message, string action, float delaySeconds)
		{
			var notification = new ScheduledNotification { id = ++lastId, ticker = ticker, title = title, message = message, action = action, delaySeconds = delaySeconds };
			scheduled.Add(notification);
			Debug.Log("Local push scheduled #" + notification.id + " in " + delaySeconds + "s: " + title + " - " + message);
			return notification.id;
		}

		public void RemoveNotification(int id)
		{
			scheduled.RemoveAll(n => n.id == id);
		}
	}
}
