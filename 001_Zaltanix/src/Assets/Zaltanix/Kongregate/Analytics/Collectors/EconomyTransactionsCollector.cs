/*
 * Builds the property dictionary for an economy transaction analytics event. Callers can turn
 * resource entries into a JSON array string with GetResourceDigest and GetDigestList, then pass
 * that string as the resources change to CollectEconomy. CollectEconomy fills a fresh field set.
 * The generic Collect unpacks the same six values from an object array.
 */
using Zaltanix.Kongregate.Analitics;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Assets.Zaltanix.Kongregate.Analytics.Collectors
{
    public class EconomyTransactionsCollector : global::Zaltanix.Kongregate.Analytics.Collectors.PropCollector
    {
        /// <summary>
        /// Field names stay in snake case because Json.NET writes public fields under their own
        /// names, so one entry serializes as
        /// {"resource_type":"gold","resource_subtype":"","resource_quantity":5}.
        /// </summary>
        public struct resourceDigest
        {
            public string resource_type;
            public string resource_subtype;
            public int resource_quantity;
        }

        public EconomyTransactionsCollector()
        {
        }

        public resourceDigest GetResourceDigest(string type, string subType, int quantity)
        {
            resourceDigest retVal = new resourceDigest();
            retVal.resource_type = type;
            retVal.resource_subtype = subType;
            retVal.resource_quantity = quantity;
            return retVal;
        }

        public string GetDigestList(List<resourceDigest> list)
        {
            // An empty list gives "[]", and a null list throws at ToArray.
            return JsonConvert.SerializeObject(list.ToArray());
        }

        public Dictionary<string, object> CollectEconomy(string type, string summary, int hardCurrencyChange, int softCurrencyChange, string resourcesChange, string context)
        {
            EconomyTransactions etf = new EconomyTransactions();
            this.props = etf.GetProps();
            SetProp(EconomyTransactionsFields.type, type);
            SetProp(EconomyTransactionsFields.resources_summary, summary);
            SetProp(EconomyTransactionsFields.hard_currency_change, hardCurrencyChange);
            SetProp(EconomyTransactionsFields.soft_currency_change, softCurrencyChange);
            SetProp(EconomyTransactionsFields.resources_change, resourcesChange);
            SetProp(EconomyTransactionsFields.context_of_offer, context);
            return this.props;
        }

        public override Dictionary<string, object> Collect(params object[] list)
        {
            // Each argument is cast by position, so the order must match CollectEconomy, and both
            // amounts must be boxed int values or the unboxing cast throws.
            return CollectEconomy((string)list[0], (string)list[1], (int)list[2], (int)list[3], (string)list[4], (string)list[5]);
        }
    }
}
