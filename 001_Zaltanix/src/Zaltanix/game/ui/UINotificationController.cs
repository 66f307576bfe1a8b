/*
 * Turns game event names into UI feedback. The "Notification" event shows a DoozyUI notification
 * whose text mentions a 5 second lifetime, and every other event name is ignored.
 */
using DoozyUI;
using UnityEngine;

namespace zaltanix.game.ui
{
    public class UINotificationController : MonoBehaviour
    {
        #region UI METHODS

        //-----------------------------------------------------
        // UI METHODS
        //-----------------------------------------------------

        public void OnGameEvent(string gameEvent)
        {
            switch(gameEvent)
            {
                case "Notification":
                    UIManager.ShowNotification("Notification", 5, true, string.Empty, "Quick notification \n 5 seconds lifetime");
                    break;
            }
        }

        #endregion
    }
}
