/*
 * Builds the foreground-visit template from the ForegroundVisitsFields members; background_time
 * starts at 0 and last_skew_refresh_time at null, freshly allocated on every GetProps call.
 */
using System.Collections.Generic;
namespace Zaltanix.Kongregate.Analytics.Fields
{
    /// <summary>
    ///     Class holding fields for specified event
    /// </summary>
    class ForegroundVisits : Zaltanix.Kongregate.Analitics.PropsHolder
    {
        public ForegroundVisits()
        {
        }

        public Dictionary<string, object> GetProps()
        {
            var dictionary = new Dictionary<string, object>
            {
                {ForegroundVisitsFields.background_time.ToString(), 0},
                {ForegroundVisitsFields.last_skew_refresh_time.ToString(), null}
            };
            return dictionary;
        }
    }
}
