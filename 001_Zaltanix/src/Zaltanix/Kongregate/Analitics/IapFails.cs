/*
 * Provides the purchase-failure property template: item id, failure reason and receipt id, keyed
 * by ToString on the IapFailsFields members, each null, in a new dictionary per call.
 */
using System.Collections.Generic;
namespace Zaltanix.Kongregate.Analitics
{
    /// <summary>
    ///     Class holding fields for specified event
    /// </summary>
    internal class IapFails : PropsHolder
    {
        public IapFails()
        {
        }

        public Dictionary<string, object> GetProps()
        {
            var dictionary = new Dictionary<string, object>
            {
                {IapFailsFields.iap_id.ToString(), null},
                {IapFailsFields.fail_reason.ToString(), null},
                {IapFailsFields.receipt_id.ToString(), null}
            };
            return dictionary;
        }
    }
}
