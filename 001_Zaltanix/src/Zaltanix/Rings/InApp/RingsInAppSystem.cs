/*
 * Adds analytics reporting to the shared in-app purchase flow. Each purchase call first stores the
 * product and context, then sends a start-purchase event built by the attempt collector, then
 * hands over to the base purchase flow. The attempt id taken from that event is kept, and the
 * later success and failure hooks report against it, so they describe the most recently started
 * purchase. When a collector returns null, a design event naming the step is sent to the analytics
 * provider instead. Every override calls its base method last.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using Zaltanix.Kongregate;
using Zaltanix.Kongregate.Analitics;
using Zaltanix.Core.Analytics;
using Assets.Zaltanix.Kongregate.Analytics.Collectors;

namespace Zaltanix.Rings.InApp
{
    public class RingsInAppSystem : zaltanix.inapp.InAppSystem
    {
        [Inject]
        private KongregateRingsController kongregateController;
        [Inject]
        private IAPAttempCollector iapAttempCollector;
        [Inject]
        private IAPFailsCollector iapFailsCollector;
        [Inject]
        private IAPTransactionCollector iapTransactionCollector;

        /// <summary>
        /// Set only when a start-purchase collect succeeds. If that collect returns null, later
        /// reports reuse the previous purchase's id, or the empty string.
        /// </summary>
        private string lastAttempId = string.Empty;
        private string lastContext;
        private string lastIosTransaction = null;

        public string LastAttempId { get { return lastAttempId; } }

        public zaltanix.corebase.InAppStaticModel inAppStatic;
        public string context;

        public override void Purchase(zaltanix.corebase.InAppStaticModel inApp, string context, zaltanix.inapp.OnPurchase purchaseFinishedAction)
        {
            inAppStatic = inApp;
            this.context = context;
            Debug.LogError("#Purchase# Start");
            StartPurchase(inApp, context);

            base.Purchase(inApp, context, purchaseFinishedAction);
        }

        public override void Purchase(zaltanix.corebase.InAppStaticModel inApp, string context, zaltanix.inapp.OnPurchaseEnds onPurchaseEnds)
        {
            inAppStatic = inApp;
            this.context = context;

            Debug.LogError("#Purchase# Start");
            StartPurchase(inApp, context);
            base.Purchase(inApp, context, onPurchaseEnds);
        }

        public void StartPurchase(zaltanix.corebase.InAppStaticModel inApp, string context)
        {

            Debug.LogError("#Purchase# StartPurchase Event");

            var parameters = iapAttempCollector.Collect(new object[] { inApp, context, 0 });
            if (parameters != null)
            {
                // The parameters are indexed by the iap_id field's name and the value is cast to
                // string, so the collector's output needs that entry as a string.
                lastAttempId = (string)parameters[IapAttemptsFields.iap_id.ToString()];
                lastContext = context;
                kongregateController.API.Analytics.StartPurchase(inApp.Sku, 1, parameters);
            }
            else
            {
                // In this branch no purchase start is reported and lastAttempId and lastContext
                // keep their old values.
                var fields = new Dictionary<string, string>();
                var tags = new[] { "InApps", "Server", "Fail" };
                var designEvent = new DesignEvent("StartPurchaseNullCollect", fields, tags);

                _analyticsProvider.SendEvent(designEvent);
            }


        }

        protected override void SendServerCheckSuccessAnalytic(zaltanix.corebase.InAppStaticModel inApp, zaltanix.coreserver.calls.inapp.CallInApp callInApp)
        {

            Debug.LogError("#Purchase# SendServerCheckSuccessAnalytic Event");


            // The cast requires the product to be a RingsInAppStaticModel. It uses the attempt id
            // and context stored at purchase start plus the native system's receipt id.
            var parameters = iapTransactionCollector.CollectFromInApp(lastAttempId, (RingsInAppStaticModel)inApp, 0, lastContext, _nativeInAppSystem.receiptId, callInApp);
            kongregateController.API.Analytics.FinishPurchase("SUCCESS", _nativeInAppSystem.receipt, parameters);

            base.SendServerCheckSuccessAnalytic(inApp, callInApp);
        }

        protected override void SendServerCheckFailedAnalytic(zaltanix.corebase.InAppStaticModel inApp, zaltanix.inapp.InAppSystem.EServerCheckError error)
        {
            Debug.LogError("#Purchase# SendServerCheckFailedAnalytic Event");

            // The failure parameters carry only the attempt id; the receipt is passed separately
            // to FinishPurchase with status RECEIPT_FAIL.
            var parameters = iapFailsCollector.Collect(new object[] { lastAttempId });
            if (parameters != null)
            {
                kongregateController.API.Analytics.FinishPurchase("RECEIPT_FAIL", _nativeInAppSystem.receipt, parameters);
            }
            else
            {
                var fields = new Dictionary<string, string>();
                var tags = new[] { "InApps", "Server", "Fail" };
                var designEvent = new DesignEvent("SendServerCheckFailedAnalyticNullCollect", fields, tags);

                _analyticsProvider.SendEvent(designEvent);
            }


            base.SendServerCheckFailedAnalytic(inApp, error);
        }

        public override void SendErrorBeforeValidationPurchaseEvent()
        {
            Debug.LogError("#Purchase# SendErrorBeforeValidationPurchaseEvent Event");

            // Mirrors the server-check failure hook, but for failures before server validation:
            // the status is FAIL and the store's purchase error goes in place of the receipt.
            var parameters = iapFailsCollector.Collect(new object[] { lastAttempId });
            if (parameters != null)
            {
                kongregateController.API.Analytics.FinishPurchase("FAIL", _nativeInAppSystem.storePurchaseError, parameters);
            }
            else
            {
                var fields = new Dictionary<string, string>();
                var tags = new[] { "InApps", "Server", "Fail" };
                var designEvent = new DesignEvent("SendErrorBeforeValidationPurchaseEventNullCollect", fields, tags);

                _analyticsProvider.SendEvent(designEvent);
            }



            base.SendErrorBeforeValidationPurchaseEvent();
        }
    }
}
