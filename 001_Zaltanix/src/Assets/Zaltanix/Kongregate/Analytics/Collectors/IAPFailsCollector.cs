/*
 * Builds a failed-purchase event from a transaction id passed in and the last purchase result held
 * by the native in-app system; the receipt id is always the literal "Unknown".
 */
using Zaltanix.Core.Game.Utils;
using Zaltanix.Kongregate.Analitics;
using zaltanix.inapp;
using System.Collections.Generic;
using Zenject;

namespace Assets.Zaltanix.Kongregate.Analytics.Collectors
{
    class IAPFailsCollector : global::Zaltanix.Kongregate.Analytics.Collectors.PropCollector
    {
        [InjectAttribute]
        InAppSystem inAppSystem;
        [InjectAttribute]
        INativeInAppSystem _nativeInAppSystem;

        public IAPFailsCollector()
        {
        }

        public override Dictionary<string, object> Collect(params object[] list)
        {
            string transaction = (string)list[0];
            IapFails iapFails = new IapFails();
            this.props =iapFails.GetProps();
            SetProp(IapFailsFields.iap_id, transaction);
            // This reads shared state, so it reflects this failure only if no later purchase
            // result has replaced it.
            SetProp(IapFailsFields.fail_reason, _nativeInAppSystem.lastPurchaseResult);
            SetProp(IapFailsFields.receipt_id, "Unknown");
            return this.props;
        }
    }
}
