/*
 * Supplies the empty property set for economy transaction events: six keys from ToString on the
 * EconomyTransactionsFields members, each mapped to null, in a dictionary built anew on every
 * GetProps call.
 */
using System.Collections.Generic;
namespace Zaltanix.Kongregate.Analitics
{
    /// <summary>
    ///     Class holding fields for specified event
    /// </summary>
    internal class EconomyTransactions : PropsHolder
    {
        public EconomyTransactions()
        {
        }

        public Dictionary<string, object> GetProps()
        {
            // The collection initializer goes through Dictionary.Add, so two entries with the same
            // key text throw ArgumentException when the template is built.
            var dictionary = new Dictionary<string, object>
            {
                {EconomyTransactionsFields.type.ToString(), null},
                {EconomyTransactionsFields.resources_summary.ToString(), null},
                {EconomyTransactionsFields.hard_currency_change.ToString(), null},
                {EconomyTransactionsFields.soft_currency_change.ToString(), null},
                {EconomyTransactionsFields.resources_change.ToString(), null},
                {EconomyTransactionsFields.context_of_offer.ToString(), null}
            };
            return dictionary;
        }
    }
}
