/*
 * Property template for the session-end event: GetProps returns a fresh dictionary keyed by the
 * session length, end time and crash field names, each with a null value.
 */
using Zaltanix.Kongregate.Analytics.Fields;
using System.Collections.Generic;

namespace Zaltanix.Kongregate.Analitics
{
    class SessionEnds : PropsHolder
    {
        public SessionEnds() : base()
        {
        }

        public Dictionary<string, object> GetProps()
        {
            var props = new Dictionary<string, object>();
            props.Add(SessionEndsFields.session_length_seconds.ToString(), null);
            props.Add(SessionEndsFields.session_end_time.ToString(), null);
            props.Add(SessionEndsFields.did_crash.ToString(), null);
            return props;
        }
    }
}
