/*
 * Fills the social-action template from three string arguments in order: network, action detail
 * and action type.
 */
using System.Collections.Generic;
using Zaltanix.Kongregate.Analytics.Fields;
namespace Zaltanix.Kongregate.Analytics.Collectors
{
    internal class SocialActionsCollector : PropCollector
    {
        public SocialActionsCollector()
        {
        }

        public override Dictionary<string, object> Collect(params object[] list)
        {
            props = new SocialActions().GetProps();
            // The string casts accept null, which is stored as it is, but a non-string argument
            // throws InvalidCastException.
            var network = (string) list[0];
            var detail = (string) list[1];
            var type = (string) list[2];
            SetProp(SocialActionsFields.social_network, network);
            SetProp(SocialActionsFields.action_detail, detail);
            SetProp(SocialActionsFields.action_type, type);
            return props;
        }
    }
}
