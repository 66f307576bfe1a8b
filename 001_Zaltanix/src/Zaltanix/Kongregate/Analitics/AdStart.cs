/*
 * Builds a new property template on each call, with keys from ToString on the AdStartFields
 * members; is_optional starts as false, while ad type and offer context start as null until a
 * caller fills them.
 */
using System.Collections.Generic;
namespace Zaltanix.Kongregate.Analitics
{
    /// <summary>
    ///     Class holding fields for specified event
    /// </summary>
    internal class AdStart : PropsHolder
    {
        public AdStart()
        {
        }

        public Dictionary<string, object> GetProps()
        {
            var dictionary = new Dictionary<string, object>
            {
                {AdStartFields.is_optional.ToString(), false},
                {AdStartFields.ad_type.ToString(), null},
                {AdStartFields.context_of_offer.ToString(), null}
            };
            return dictionary;
        }
    }
}
