/*
 * Builds the property dictionary for an in-app purchase attempt event. Collect looks up the store
 * product for the item's SKU in the injected native in-app system. It then records the
 * local-currency price, the USD price, a product id, the discount and the offer context. It
 * returns null when the SKU has no native product.
 */
using Zaltanix.Core.Game.Utils;
using Zaltanix.Kongregate.Analitics;
using Zaltanix.Rings.InApp;
using zaltanix.converter;
using zaltanix.corebase;
using zaltanix.inapp;
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Assets.Zaltanix.Kongregate.Analytics.Collectors
{
    class IAPAttempCollector : global::Zaltanix.Kongregate.Analytics.Collectors.PropCollector
    {
        [InjectAttribute]
        CurrencyConverter currencyConverter;
        [InjectAttribute]
        InAppSystem inAppSystem;
        [InjectAttribute]
        INativeInAppSystem _nativeInAppSystem;
        /// <summary>
        /// While this is empty, each call generates a new random id; any other value becomes the
        /// iap_id of every attempt collected until it changes.
        /// </summary>
        public string forceTransactionId= string.Empty;

        public IAPAttempCollector()
        {
        }

        public override Dictionary<string, object> Collect(params object[] list)
        {
            InAppStaticModel data = (InAppStaticModel)list[0];
            string context = (string)list[1];
            // The third argument must be a boxed int because it is unboxed as int and then widened
            // to float; a boxed float throws InvalidCastException.
            float percent = (int)list[2];
            NativeInApp nativeInApp;
            string id;
            if (forceTransactionId == string.Empty)
                id = RandomIdGenerator.GenerateNewId();
            else
                id = forceTransactionId;
            // Indexing with an unknown SKU throws; the catch logs the error and returns null, so
            // callers must handle a null result.
            try
            {
                nativeInApp = _nativeInAppSystem.nativeInApps[data.Sku];
            }
            catch (Exception e)
            {
                Debug.LogError("Unable to locate native inapp for " + data.Sku + " " + e.ToString());
                return null;
            }
            IapAttempts iapAttempts = new IapAttempts();
            this.props= iapAttempts.GetProps();
            SetProp(IapAttemptsFields.iap_id, id);
            // The description comes from a cast to RingsInAppStaticModel, which throws for any
            // other model type.
            SetProp(IapAttemptsFields.type, ((RingsInAppStaticModel)data).description);
            SetProp(IapAttemptsFields.local_currency_type, nativeInApp.currencyCode);
            SetProp(IapAttemptsFields.local_currency_cost, nativeInApp.priceValue);
            SetProp(IapAttemptsFields.usd_cost, currencyConverter.ConvertToUSD(nativeInApp.priceValue, nativeInApp.currencyCode, 0));
            SetProp(IapAttemptsFields.product_id, UnityEngine.Application.identifier + "." + nativeInApp.sku);
            SetProp(IapAttemptsFields.discount_percent, percent);
            SetProp(IapAttemptsFields.context_of_offer, context);
            return this.props;
        }
    }
}
