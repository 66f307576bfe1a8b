/*
 * Each frame, if no notification is showing, the queue is not empty and more than one second of
 * real time has passed since the last hide, the oldest queued entry is removed, given to the popup
 * and opened as the next menu.
 */
using System.Collections.Generic;
using Zaltanix.Rings.UI;
using UnityEngine;

namespace Zaltanix.Rings.UI
{
    public class NotificationPopupController : MonoBehaviour
    {
        public bool notificationRunning = false;
        public float timeSinceLastHide = 0;
        [SerializeField]
        private NotificationPopupUI notificationPopup;
        public List<NotificationPopupData> notificationsList = new List<NotificationPopupData>();

        private void Update()
        {
            if (!notificationRunning && notificationsList.Count > 0 && Time.realtimeSinceStartup - timeSinceLastHide > 1)
            {
                notificationRunning = true;
                notificationPopup.SetData(notificationsList[0]);
                notificationsList.RemoveAt(0);
                MenuProvider.GoNextMenu(notificationPopup);
            }
        }
    }
}
