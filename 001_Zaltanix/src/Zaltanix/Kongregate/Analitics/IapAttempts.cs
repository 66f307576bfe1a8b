/*
 * Returns a new dictionary of the eight purchase-attempt properties, keyed by ToString on the
 * IapAttemptsFields members and all null, so a caller can fill it without touching other
 * instances.
 */
using System.Collections.Generic;
namespace Zaltanix.Kongregate.Analitics
{
    /// <summary>
    ///     Class holding fields for specified event
    /// </summary>
    internal class IapAttempts : PropsHolder
    {
        public IapAttempts()
        {
        }

        /// <summary>
        /// Each call allocates a separate dictionary, so mutating one result does not change what
        /// later calls return.
        /// </summary>
        public Dictionary<string, object> GetProps()
        {
            var dictionary = new Dictionary<string, object>
            {
                {IapAttemptsFields.iap_id.ToString(), null},
                {IapAttemptsFields.type.ToString(), null},
                {IapAttemptsFields.local_currency_type.ToString(), null},
                {IapAttemptsFields.local_currency_cost.ToString(), null},
                {IapAttemptsFields.usd_cost.ToString(), null},
                {IapAttemptsFields.product_id.ToString(), null},
                {IapAttemptsFields.discount_percent.ToString(), null},
                {IapAttemptsFields.context_of_offer.ToString(), null}
            };
            return dictionary;
        }
    }
}
