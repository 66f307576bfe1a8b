/*
 * Returns a new dictionary of navigation-action properties (element name, sub-element name, origin
 * and result), keyed by ToString on the NavActionsFields members and null until a caller sets
 * them.
 */
using System.Collections.Generic;
namespace Zaltanix.Kongregate.Analytics.Fields
{
    /// <summary>
    ///     Class holding fields for specified event
    /// </summary>
    class NavActions : Zaltanix.Kongregate.Analitics.PropsHolder
    {
        public NavActions()
        {
        }

        public Dictionary<string, object> GetProps()
        {
            var dictionary = new Dictionary<string, object>
            {
                {NavActionsFields.nav_element_name.ToString(), null},
                {NavActionsFields.sub_nav_element_name.ToString(), null},
                {NavActionsFields.origin.ToString(), null},
                {NavActionsFields.result.ToString(), null}
            };
            return dictionary;
        }
    }
}
