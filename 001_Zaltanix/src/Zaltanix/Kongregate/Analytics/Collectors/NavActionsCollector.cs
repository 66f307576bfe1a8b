/*
 * Builds a navigation action event from three string arguments in order: the element name, its
 * origin and the result. Each must be a string or null, or the cast throws.
 */
using Zaltanix.Kongregate.Analytics.Fields;
using System.Collections.Generic;

namespace Zaltanix.Kongregate.Analytics.Collectors
{
    class NavActionsCollector : PropCollector
    {
       
        public NavActionsCollector()
        {
        }

        //nav_Element_name, origin, result
        public override Dictionary<string, object> Collect(params object[] list)
        {
            this.props = new NavActions().GetProps();
            string ele= (string)list[0];
            string origin = (string)list[1];
            string result = (string)list[2];
            SetProp(NavActionsFields.nav_element_name, ele);
            SetProp(NavActionsFields.origin, origin);
            SetProp(NavActionsFields.result, result);
            return this.props;
        }
    }
}
