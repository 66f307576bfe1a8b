/*
 * Property template for the session-start event: GetProps returns a new dictionary with the
 * is_from_background field name mapped to null.
 */
using Zaltanix.Kongregate.Analytics.Fields;
using System.Collections.Generic;

namespace Zaltanix.Kongregate.Analitics
{
    class SessionStarts : PropsHolder
    {
        public SessionStarts() : base()
        {
        }

        public Dictionary<string, object> GetProps()
        {
            var props = new Dictionary<string, object>();
            props.Add(SessionStartsFields.is_from_background.ToString(), null);
            return props;
        }
    }
}
