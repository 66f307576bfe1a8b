/*
 * Builds the property dictionary for a completed in-app purchase. CollectFromInApp resolves the
 * native store product for the item's SKU and records gem and gold amounts from the static model.
 * When the server call has prizes, it adds a JSON digest of them. It also fills the price, USD
 * cost, product id, discount and context keys. Collect forwards six positional arguments to it.
 */
using Zaltanix.Kongregate.Analitics;
using zaltanix.converter;
using zaltanix.coreserver.calls.gachas;
using zaltanix.inapp;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Assets.Zaltanix.Kongregate.Analytics.Collectors
{
    class IAPTransactionCollector : global::Zaltanix.Kongregate.Analytics.Collectors.PropCollector
    {
        [InjectAttribute]
        CurrencyConverter currencyConverter;
        [InjectAttribute]
        InAppSystem inAppSystem;
        [InjectAttribute]
        INativeInAppSystem _nativeInAppSystem;

        public IAPTransactionCollector()
        {
        }

        /// <summary>
        /// Has the same three fields as the economy collector's digest, so both produce JSON
        /// entries with the same keys.
        /// </summary>
        protected struct resourceDigest
        {
            public string resource_type;
            public string resource_subtype;
            public int resource_quantity;
        }

        protected string GetDigest(zaltanix.coreserver.calls.inapp.CallInApp inapp)
        {
            List<resourceDigest> list = new List<resourceDigest>();
            // Each prize becomes one entry: its native type is the type, its json string is the
            // subtype and its value is the quantity.
            foreach (GachaPrizesModel item in inapp.prizes)
            {
                list.Add(newResourceDigest(item.nativeType, item.json, item.value));
            }
            return JsonConvert.SerializeObject(list.ToArray());
        }

        protected resourceDigest newResourceDigest(string type, string subType, int quantity)
        {
            resourceDigest retVal = new resourceDigest();
            retVal.resource_type = type;
            retVal.resource_subtype = subType;
            retVal.resource_quantity = quantity;
            return retVal;
        }

        public Dictionary<string, object> CollectFromInApp(
            string transaction_id,
            global::Zaltanix.Rings.InApp.RingsInAppStaticModel staticModel,
            float discount,
            string context,
            string receipt_id,
            zaltanix.coreserver.calls.inapp.CallInApp callInApp)
        {
            NativeInApp nativeInApp;
            // An unknown SKU makes the indexer throw; the error is logged and null is returned
            // before any props are built.
            try
            {
                nativeInApp = _nativeInAppSystem.nativeInApps[staticModel.Sku];
            }
            catch (Exception e)
            {
                Debug.LogError("Unable to locate native inapp for " + staticModel.Sku + " " + e.ToString());
                return null;
            }
            IapTransactions iapTransaction = new IapTransactions();
            this.props = iapTransaction.GetProps();
            SetProp(IapTransactionsFields.iap_id, transaction_id);
            // "gems" is reported as hard currency and "gold" as soft currency, the same pairing
            // the common fields collector uses.
            SetProp(IapTransactionsFields.hard_currency_change, staticModel.GetAmountForResource("gems"));
            SetProp(IapTransactionsFields.soft_currency_change, staticModel.GetAmountForResource("gold"));
            // The resources change key is set only when the call result exists and holds at least
            // one prize; otherwise it keeps whatever the fresh field set starts with.
            if (callInApp != null)
            {
                if (callInApp.prizes != null)
                {
                    if (callInApp.prizes.Length > 0)
                    {
                        SetProp(IapTransactionsFields.resources_change, GetDigest(callInApp));
                    }
                }
            }
            SetProp(IapTransactionsFields.type, staticModel.description);
            SetProp(IapAttemptsFields.local_currency_type, nativeInApp.currencyCode);
            SetProp(IapAttemptsFields.local_currency_cost, nativeInApp.priceValue);
            SetProp(IapAttemptsFields.usd_cost, currencyConverter.ConvertToUSD(nativeInApp.priceValue, nativeInApp.currencyCode, 0));
            SetProp(IapAttemptsFields.product_id, UnityEngine.Application.identifier + "." + nativeInApp.sku);
            SetProp(IapAttemptsFields.discount_percent, discount);
            SetProp(IapAttemptsFields.context_of_offer, context);
            return this.props;
        }

        public override Dictionary<string, object> Collect(params object[] list)
        {
            // The discount must arrive as a boxed float; a boxed int there throws
            // InvalidCastException.
            return CollectFromInApp((string)list[0], (global::Zaltanix.Rings.InApp.RingsInAppStaticModel)list[1], (float)list[2], (string)list[3], (string)list[4], (zaltanix.coreserver.calls.inapp.CallInApp)list[5]);
        }
    }
}
