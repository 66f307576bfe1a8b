// Stand-in for Prime31 Etcetera (native Android dialogs and e-mail composer): no native UI here; an alert is logged
// and answered with its positive button on the next frame, an e-mail composer is logged. Written for this project.
using UnityEngine;

namespace Prime31
{
    public static class EtceteraAndroid
    {
        public static void showAlert(string title, string message, string positiveButton, string negativeButton)
        {
            Debug.Log("[Etcetera] alert \"" + title + "\": " + message + " [" + positiveButton + "] [" + negativeButton + "] -> " + positiveButton);
            EngineLoop.After(0f, () => EtceteraAndroidManager.RaiseAlertButtonClicked(positiveButton));
        }

        public static void showEmailComposer(string toAddress, string subject, string text, bool isHTML)
        {
            Debug.Log("[Etcetera] e-mail composer to " + toAddress + ", subject \"" + subject + "\": " + text);
        }
    }

    public static class EtceteraAndroidManager
    {
        public static event System.Action<string> alertButtonClickedEvent;
        public static event System.Action alertCancelledEvent;

        static EtceteraAndroidManager()
        {
            EngineLoop.onReset += () =>
            {
                alertButtonClickedEvent = null;
                alertCancelledEvent = null;
            };
        }

        internal static void RaiseAlertButtonClicked(string button) { alertButtonClickedEvent?.Invoke(button); }
    }
}
