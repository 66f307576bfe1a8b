/*
 * Property template for social action events: GetProps returns a new dictionary keyed by the
 * social network, action type and action detail field names, each set to an empty string rather
 * than null.
 */
using Zaltanix.Kongregate.Analitics;
using System.Collections.Generic;

namespace Zaltanix.Kongregate.Analytics.Fields
{
    class SocialActions : PropsHolder
    {
        public SocialActions() : base()
        {
        }

        public Dictionary<string, object> GetProps()
        {
            var props = new Dictionary<string, object>();
            props.Add(SocialActionsFields.social_network.ToString(), string.Empty);
            props.Add(SocialActionsFields.action_type.ToString(), string.Empty);
            props.Add(SocialActionsFields.action_detail.ToString(), string.Empty);
            return props;
        }
    }
}
