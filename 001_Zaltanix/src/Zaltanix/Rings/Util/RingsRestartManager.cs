/*
 * Handles connection failures and restarts by showing localized popups whose button starts the
 * restart tasks. It also performs login through the injected user controller. A sync-error popup
 * includes the event's error code, while Restart shows a generic message. When login succeeds or
 * fails, the popup is closed and a LoginOkEvent or LoginErrorEvent is published on the global
 * message bus. The login passes along any geo-IP data stored by AfterGeoIp.
 */
using zaltanix.coreserver;
using zaltanix.coreserver.controllers;
using zaltanix.coreserver.calls;
using zaltanix.corebase;
using zaltanix.kernel;
using Zaltanix.Kernel;
using UnityEngine;
using Zenject;
using Zaltanix.Rings.UI;

namespace Zaltanix.Rings.Util {
    public class RingsRestartManager : RestartManager {
        [Inject] zaltanix.kernel.Kernel kernel;
        GeoIpResult geoData;

        [Inject] ICallUserController _callUserController;
        [Inject] IMessageBusGlobalSubscriber _messageBus;
        [Inject] private ICallGeoIp _callGeoIp;

        protected override void OnSyncError(Messaging.IMessageBusEvent busEvent) {
            // The event must be a SyncErrorEvent; any other type makes this cast throw
            // InvalidCastException.
            var sEvent = (SyncErrorEvent) busEvent;

            // Show dialog to retry connection
            var title = LanguageWrapper.Get("ME_ERROR_CONECTION_TITLE", LanguageSheetType.MESSAGES);
            var message = string.Format(LanguageWrapper.Get("ME_ERROR_CONECTION_MSG", LanguageSheetType.MESSAGES),
                $"{sEvent.ErrorCode}");
            MenuProvider.EnablePopup(title, message, OnButtonReset);
        }

        private void ManageError() {
            Debug.LogError("MANEJAR ERROR");
        }

        public override void Restart() {
            var title = LanguageWrapper.Get("ME_ERROR_RESTART_TITLE", LanguageSheetType.MESSAGES);
            var message = LanguageWrapper.Get("ME_ERROR_RESTART_MSG", LanguageSheetType.MESSAGES);
            MenuProvider.EnablePopup(title, message, OnButtonReset);
        }

        private void OnButtonReset() {
            // Turns the minimized check on and keeps the inactivity check off before the restart
            // tasks begin.
            isMinimizedCheckDisabled = false;
            isInactivityCheckDisabled = true;
            restartTasks.StartTasks();
        }

        private void DisablePopup() {
            MenuProvider.DisablePopup();
        }

        private void AfterGeoIp(GeoIpResult result) {
            // A null result keeps any previously stored geo data, so login still proceeds with the
            // last known value, or with null if none was ever stored.
            if (result != null) {
                geoData = result;
            }

            DoLogin();
        }

        protected void DoLogin() {
            // Both callbacks close the popup before notifying the bus, so no popup remains open on
            // either outcome.
            _callUserController.Login(() => {
                    DisablePopup();
                    _messageBus.Notify(new LoginOkEvent());
                },
                (result, errorCode) => {
                    DisablePopup();
                    var busEvent = new LoginErrorEvent(result, errorCode);
                    _messageBus.Notify(busEvent);
                }
                , geoData);
        }
    }
}
