/*
 * Abstract MonoBehaviour base for store purchases, with the store-specific step left to
 * DoPurchase. Purchase resets the retry state and calls ForcePurchase, which counts the try, runs
 * DoPurchase and starts a WaitForPurchase coroutine. That coroutine polls lastPurchaseResult every
 * frame until it leaves IN_PROCESS. On ERROR it retries while tries are within
 * settings.maxPurchaseTries; otherwise it sends an outcome analytic, re-enables the restart
 * manager's minimized check a frame later and invokes the caller's callback. Initialize must run
 * before Purchase, because Purchase reads settings.
 */
using System.Collections;
using System.Collections.Generic;
using Zaltanix.Core.Analytics;
using zaltanix.kernel;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Zenject;

namespace zaltanix.inapp
{
    public abstract class NativeInAppSystem : MonoBehaviour, INativeInAppSystem
    {
        #region Properties

        [HideInInspector]
        public InAppSettings settings { get; protected set; }

        [Inject]
        private RestartManager _restartManager;

        [Inject]
        protected IAnalyticsProvider analyticsProvider;

        public Dictionary<string, NativeInApp> nativeInApps { get; protected set; }

        public bool areNativeInAppsLoaded { get; protected set; }
        public PURCHASE_RESULT lastPurchaseResult { get; protected set; }

        public string receipt { get; protected set; }
        public string receipt_id { get; protected set; }
        public string signature { get; protected set; }

        /// <summary>
        /// ObscuredBool is the anti-cheat library's wrapper that keeps the flag obscured in memory.
        /// </summary>
        public ObscuredBool isTestAccount { get; protected set; }

        public string[] Skus { get; protected set; }

        public string lastErrorString { get; set; }

        public string receiptId { get; set; }

        private string _storePurchaseError;
        public string storePurchaseError
        {

            get { return _storePurchaseError; }

            set { _storePurchaseError = value; }

        }

        /// <summary>
        /// Tries in the current purchase. It is reset to 0 by Purchase and incremented by each
        /// ForcePurchase, so the first attempt is try 1.
        /// </summary>
        private int _tries;
        private string _lastPurchaseSku;
        protected float _retryDelay;

        Coroutine _waitForPurchaseCoroutine;
        private OnPurchase _purchaseCallback;

        #endregion

        #region Methods

        /// <summary>
        /// Settings, analytics and the product dictionary are resolved from the ProjectContext only
        /// on the first call, while nativeInApps is null. Setting ERROR lets the in-process guard
        /// in Purchase pass.
        /// </summary>
        public virtual void Initialize()
        {
            Debug.Log("#InApp# Initialize");

            if (nativeInApps == null)
            {
                DiContainer container = ProjectContext.Instance.Container;
                settings = container.Resolve<InAppSettings>();
                analyticsProvider = container.Resolve<IAnalyticsProvider>();
                nativeInApps = new Dictionary<string, NativeInApp>();
            }
            lastPurchaseResult = PURCHASE_RESULT.ERROR;
        }

        /// <summary>
        /// The base only marks product data as not loaded; store subclasses add the actual request.
        /// </summary>
        public virtual void RequestInAppsData()
        {
            Debug.Log("#InApp# RequestInAppsData");
            areNativeInAppsLoaded = false;
        }

        /// <summary>
        /// Requests the selected inApp from the asociated store.
        /// </summary>
        /// <param name="sku">Sku of the inApp to purchase.</param>
        /// <param name="newPurchaseCallback">What to do after the purchase progress finishes.</param>
        public void Purchase(string sku, OnPurchase newPurchaseCallback)
        {
            // A second purchase while one is pending is ignored, and its callback never runs.
            if (lastPurchaseResult == PURCHASE_RESULT.IN_PROCESS)
            {
                return;
            }

            SendInAppPurchaseStartAnalytic(sku);

            _purchaseCallback = newPurchaseCallback;

            _tries = 0;
            // The retry delay is reset to the configured initial value at the start of every
            // purchase.
            _retryDelay = settings.initialRetryDelay;
            _lastPurchaseSku = sku;
            ForcePurchase(sku);
        }

        /// <summary>
        /// Coroutine that waits the given number of seconds and then requests product data again.
        /// </summary>
        protected IEnumerator RetryRequestInAppsData(float time)
        {
            yield return new WaitForSeconds(time);
            RequestInAppsData();
        }

        protected void ForcePurchase(string productId)
        {
            Debug.Log("ForcePurchase productId: " + productId);
            _tries += 1;
            // The minimized check stays disabled for the whole purchase, retries included, until
            // one frame after the final outcome.
            _restartManager.isMinimizedCheckDisabled = true;
            SendInAppPurchaseTryAnalytic(productId, _tries);
            // DoPurchase must set IN_PROCESS before it returns. StartCoroutine runs
            // WaitForPurchase up to its first yield immediately, so a result left at ERROR would
            // trigger the next retry at once, within this same call.
            DoPurchase(productId);
            // Stops any previous wait so only one coroutine polls the result. On a retry this is
            // the coroutine that called ForcePurchase.
            StopWaitForPurchase();
            _waitForPurchaseCoroutine = StartCoroutine(WaitForPurchase());
        }

        private IEnumerator WaitForPurchase()
        {
            while (lastPurchaseResult == PURCHASE_RESULT.IN_PROCESS)
            {
                yield return null;
            }

            // With maxPurchaseTries 3, errors on tries 1, 2 and 3 each retry. An error on try 4
            // makes _tries equal 4, which is greater than 3, so the purchase fails. That gives at
            // most maxPurchaseTries + 1 attempts.
            if (lastPurchaseResult == PURCHASE_RESULT.ERROR && _tries <= settings.maxPurchaseTries)
            {
                ForcePurchase(_lastPurchaseSku);
            }
            else
            {
                // Results other than SUCCESS, ERROR and CANCEL send no outcome analytic, but the
                // callback still runs.
                switch(lastPurchaseResult)
                {
                    case PURCHASE_RESULT.SUCCESS:
                        SendInAppPurchaseSuccessAnalytic(_lastPurchaseSku);
                        break;
                    case PURCHASE_RESULT.ERROR:
                        SendInAppPurchaseFailedAnalytic(_lastPurchaseSku);
                        break;
                    case PURCHASE_RESULT.CANCEL:
                        SendInAppPurchaseCanceledAnalytic(_lastPurchaseSku);
                        break;
                }
                Debug.Log("purchase receipt received: " + !string.IsNullOrEmpty(receipt) + ", key received: " + !string.IsNullOrEmpty(signature));
                StartCoroutine(WaitAndEnableMinimizedCheck());
                if (_purchaseCallback != null)
                {
                    _purchaseCallback.Invoke(lastPurchaseResult);
                }
            }
            Debug.Log("Purchase finished");
        }

        /// <summary>
        /// Re-enables the minimized check one frame after the purchase ends.
        /// </summary>
        private IEnumerator WaitAndEnableMinimizedCheck()
        {
            yield return null;
            _restartManager.isMinimizedCheckDisabled = false;
        }

        private void StopWaitForPurchase()
        {
            if (_waitForPurchaseCoroutine != null)
            {
                StopCoroutine(_waitForPurchaseCoroutine);
                _waitForPurchaseCoroutine = null;
            }
        }

        /// <summary>
        /// Subclass contract: start the store purchase, set lastPurchaseResult to IN_PROCESS, and
        /// later set the final result.
        /// </summary>
        protected abstract void DoPurchase(string productId);

        #region Analytics

        private void SendInAppPurchaseStartAnalytic(string sku)
        {
            string[] segments = { "InApps", "Client", "Start" };
            var parameters = new Dictionary<string, string> { { "sku", sku } };
            var designEvent = new DesignEvent(sku, parameters, segments);
            analyticsProvider.SendEvent(designEvent);
        }

        /// <summary>
        /// Default no-op; store subclasses may override the confirm and transaction hooks.
        /// </summary>
        public virtual void DisableAutoConfirm()
        {

        }

        public virtual void EnableAutoConfirm()
        {

        }

        public virtual void FinishTransactions()
        {
        }

        /// <summary>
        /// The tries parameter is sent as a string, so the events show which attempt each try was.
        /// </summary>
        private void SendInAppPurchaseTryAnalytic(string sku, int tries)
        {
            string[] segments = { "InApps", "Client", "Try" };
            var parameters = new Dictionary<string, string> { { "sku", sku }, { "tries", tries.ToString() } };
            var designEvent = new DesignEvent(sku, parameters, segments);
            analyticsProvider.SendEvent(designEvent);
        }

        private void SendInAppPurchaseSuccessAnalytic(string sku)
        {
            string[] segments = { "InApps", "Client", "Success" };
            var parameters = new Dictionary<string, string> { { "sku", sku } };
            var designEvent = new DesignEvent(sku, parameters, segments);
            analyticsProvider.SendEvent(designEvent);
        }

        private void SendInAppPurchaseFailedAnalytic(string sku)
        {
            string[] segments = { "InApps", "Client", "Failed" };
            var parameters = new Dictionary<string, string> { { "sku", sku } };
            var designEvent = new DesignEvent(sku, parameters, segments);
            analyticsProvider.SendEvent(designEvent);
        }

        private void SendInAppPurchaseCanceledAnalytic(string sku)
        {
            string[] segments = { "InApps", "Client", "Canceled" };
            var parameters = new Dictionary<string, string> { { "sku", sku } };
            var designEvent = new DesignEvent(sku, parameters, segments);
            analyticsProvider.SendEvent(designEvent);
        }

        #endregion

        #endregion
    }

}
