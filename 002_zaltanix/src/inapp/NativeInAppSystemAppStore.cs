/*
 * App Store subclass of the native purchase flow. Initialize runs the base setup and then requests
 * product data. DoPurchase records the sku, marks the purchase IN_PROCESS and sends a
 * "Native/Started" analytic. The confirm, transaction and product-data overrides are empty here.
 * Helpers send started, success, canceled and error analytics with no parameters.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Zaltanix.Core.Analytics;

namespace zaltanix.inapp
{
    public class NativeInAppSystemAppStore : NativeInAppSystemPrime31
    {
        /// <summary>
        /// Members up to NetworkConnectionFailed take the implicit values 0 to 7 and
        /// PermissionRevoked is 8; LoginCancelled is set explicitly to -2.
        /// </summary>
        public enum EError
        {
            Unknown, ClientInvalid, PaymentCancelled, PaymentInvalid, PaymentNotAllowed, ProductNotAvailable, PermissionDenied, NetworkConnectionFailed, PermissionRevoked, LoginCancelled = (-2)
        }

        #region Methods

        public override void Initialize()
        {
            base.Initialize();
            RequestInAppsData();
        }

        private string _sku;

        public Action<string, string> transactionStart;
        protected override void DoPurchase(string sku)
        {
            _sku = sku;
            // The base WaitForPurchase polls this value, so it must be IN_PROCESS before
            // DoPurchase returns.
            lastPurchaseResult = PURCHASE_RESULT.IN_PROCESS;
            SendNativeInAppStartedAnalytic(sku);
        }


        public override void DisableAutoConfirm()
        {
        }

        public override void EnableAutoConfirm()
        {
        }

        public override void FinishTransactions()
        {
        }

        /// <summary>
        /// Receives the loaded products keyed by sku; this override does nothing with them.
        /// </summary>
        protected override void OnInAppsDataReceived(Dictionary<string, NativeInApp> products)
        {
        }

        #endregion


        #region Analytics

        private void SendNativeInAppStartedAnalytic(string productId)
        {
            string[] segments = { "InApps", "Native", "Started" };
            var designEvent = new DesignEvent(productId, null, segments);
            analyticsProvider.SendEvent(designEvent);
        }

        private void SendNativeInAppSuccessAnalytic(string productId)
        {
            string[] segments = { "InApps", "Native", "Success" };
            var designEvent = new DesignEvent(productId, null, segments);
            analyticsProvider.SendEvent(designEvent);
        }

        private void SendNativeInAppCanceledAnalytic(string productId)
        {
            string[] segments = { "InApps", "Native", "Canceled" };
            var designEvent = new DesignEvent(productId, null, segments);
            analyticsProvider.SendEvent(designEvent);
        }

        /// <summary>
        /// Sends an error event and a "Native/Failed" design event. For sku "pack1" and
        /// PaymentCancelled, the error event id is "FAILED_INAPP_pack1". Its description names the
        /// stored _sku and the enum name, and matches the parameter when called for the current
        /// purchase.
        /// </summary>
        private void SendNativeInAppErrorAnalytic(string sku, EError error)
        {
            string description = string.Format("Failed to purchase {0} with error: {1}", _sku, error);
            var errorEvent = new ErrorEvent("FAILED_INAPP_" + sku, ErrorEvent.ESeverity.Error, "Failed to purchase InApp " + sku + " with the following error.\n " + description);
            analyticsProvider.SendEvent(errorEvent);

            string[] segments = { "InApps", "Native", "Failed" };
            var designEvent = new DesignEvent(sku, null, segments);
            analyticsProvider.SendEvent(designEvent);
        }
        #endregion
    }
}
