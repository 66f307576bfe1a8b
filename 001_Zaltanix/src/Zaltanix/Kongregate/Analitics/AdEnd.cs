/*
 * Builds the property template for this event: a new dictionary whose keys come from ToString on
 * each AdEndFields member, with reward, ad type and offer context all null.
 */
using System.Collections.Generic;
namespace Zaltanix.Kongregate.Analitics
{
    internal class AdEnd : PropsHolder
    {
        public AdEnd()
        {
        }

        public Dictionary<string, object> GetProps()
        {
            var dictionary = new Dictionary<string, object>
            {
                {AdEndFields.reward.ToString(), null},
                {AdEndFields.ad_type.ToString(), null},
                {AdEndFields.context_of_offer.ToString(), null}
            };
            return dictionary;
        }
    }
}
