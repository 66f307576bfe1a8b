/*
 * Fills the session-end template from three positional arguments: session length in seconds, exit
 * source and crash flag.
 */
using System.Collections.Generic;
using Zaltanix.Kongregate.Analitics;


namespace Zaltanix.Kongregate.Analytics.Collectors
{
    public class SessionEndsCollector : PropCollector
    {
        public SessionEndsCollector()
        {

        }

        public override Dictionary<string, object> Collect(params object[] list)
        {
            props = new SessionEnds().GetProps();
            // These direct casts unbox, so the arguments must be exactly int, string and bool; a
            // long throws InvalidCastException, and a missing element throws
            // IndexOutOfRangeException.
            var secondsFromSessionStart = (int) list[0];
            var exitSource = (string) list[1];
            var isCrash = (bool) list[2];
            SetProp(SessionEndsFields.session_length_seconds, secondsFromSessionStart);
            SetProp(SessionEndsFields.session_end_time, exitSource);
            SetProp(SessionEndsFields.did_crash, isCrash);
            return props;
        }
    }
}
