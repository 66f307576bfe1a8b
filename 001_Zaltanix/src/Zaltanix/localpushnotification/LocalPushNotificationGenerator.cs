using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace zaltanix.localpushnotification
{
	// Tells which local push notifications the game wants while it is not running: when the game goes to the
	// background (or quits) they are generated and scheduled; when it comes back they are withdrawn.
	public abstract class LocalPushNotificationGenerator : MonoBehaviour
	{
		[Inject]
		private LocalPushNotificationApi notificationApi;

		private readonly List<PendingNotification> scheduled = new List<PendingNotification>();

		public abstract PendingNotification[] GenerateNotifications();

		private void OnApplicationPause(bool paused)
		{
			if (paused)
			{
				Schedule();
			}
			else
			{
				Withdraw();
			}
		}

		private void OnApplicationQuit()
		{
			Schedule();
		}

		private void Schedule()
		{
			Withdraw();
			PendingNotification[] notifications = GenerateNotifications();
			if (notifications == null)
			{
				return;
			}
			foreach (PendingNotification notification in notifications)
			{
				float delaySeconds = (float)(notification.fireDate - DateTime.Now).TotalSeconds;
				if (delaySeconds <= 0f)
				{
					continue;
				}
				notification.id = notificationApi.CreateNotification(notification.ticker, notification.title, notification.message, notification.action, delaySeconds);
				notification.scheduled = true;
				scheduled.Add(notification);
			}
		}

		private void Withdraw()
		{
			foreach (PendingNotification notification in scheduled)
			{
				notificationApi.RemoveNotification(notification.id);
				notification.scheduled = false;
			}
			scheduled.Clear();
		}
	}
}
