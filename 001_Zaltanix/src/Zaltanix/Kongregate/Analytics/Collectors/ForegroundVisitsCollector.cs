/*
 * Builds a foreground visit event from the background time, passed as a boxed int, and the current
 * UTC time converted to a string in the current culture's format.
 */
using Zaltanix.Kongregate.Analytics.Fields;
using System;
using System.Collections.Generic;

namespace Zaltanix.Kongregate.Analytics.Collectors
{
    class ForegroundVisitsCollector : PropCollector
    {
        public ForegroundVisitsCollector()
        {

        }

        public override Dictionary<string, object> Collect(params object[] list)
        {
            this.props = new ForegroundVisits().GetProps();
            SetProp(ForegroundVisitsFields.background_time, (int)list[0]);
            SetProp(ForegroundVisitsFields.last_skew_refresh_time, DateTime.UtcNow.ToString());
            return this.props;
        }
    }
}
