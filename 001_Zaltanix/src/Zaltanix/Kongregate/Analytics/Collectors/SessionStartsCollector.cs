/*
 * Returns the session-start template with is_from_background set from the single argument, which
 * must be a boxed bool for the cast to succeed.
 */
using System.Collections.Generic;
using Zaltanix.Kongregate.Analitics;


namespace Zaltanix.Kongregate.Analytics.Collectors
{
    internal class SessionStartsCollector : PropCollector
    {
        public SessionStartsCollector()
        {

        }

        public override Dictionary<string, object> Collect(params object[] list)
        {
            var fields=new SessionStarts();
            props = fields.GetProps();
            var isFromBackground = (bool) list[0];
            SetProp(SessionStartsFields.is_from_background, isFromBackground);
            return props;
        }
    }
}
