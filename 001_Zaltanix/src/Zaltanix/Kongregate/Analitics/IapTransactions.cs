/*
 * Builds the template for a completed purchase: twelve keys from the IapTransactionsFields members
 * cover item, currency changes, prices, discount, offer context and receipt, all null in a new
 * dictionary.
 */
using System.Collections.Generic;
namespace Zaltanix.Kongregate.Analitics
{
    /// <summary>
    ///     Class holding fields for specified event
    /// </summary>
    internal class IapTransactions : PropsHolder
    {
        public IapTransactions()
        {
        }

        public Dictionary<string, object> GetProps()
        {
            // The initializer calls Add for each entry, so two members with the same ToString text
            // would throw ArgumentException; every call builds its own dictionary.
            var dictionary = new Dictionary<string, object>
            {
                {IapTransactionsFields.iap_id.ToString(), null},
                {IapTransactionsFields.hard_currency_change.ToString(), null},
                {IapTransactionsFields.soft_currency_change.ToString(), null},
                {IapTransactionsFields.resources_change.ToString(), null},
                {IapTransactionsFields.type.ToString(), null},
                {IapTransactionsFields.local_currency_type.ToString(), null},
                {IapTransactionsFields.local_currency_cost.ToString(), null},
                {IapTransactionsFields.usd_cost.ToString(), null},
                {IapTransactionsFields.product_id.ToString(), null},
                {IapTransactionsFields.discount_percent.ToString(), null},
                {IapTransactionsFields.context_of_offer.ToString(), null},
                {IapTransactionsFields.receipt_id.ToString(), null}
            };
            return dictionary;
        }
    }
}
