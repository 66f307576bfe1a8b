/*
 * Builds the background-visit template keyed by ToString on the BackgroundVisitsFields members;
 * foreground_time starts at 0 and last_skew_refresh_time at null, in a new dictionary each call.
 */
using System.Collections.Generic;
namespace Zaltanix.Kongregate.Analytics.Fields
{
    /// <summary>
    ///     Class holding fields for specified event
    /// </summary>
    class BackgroundVisits : Zaltanix.Kongregate.Analitics.PropsHolder
    {
        public BackgroundVisits()
        {
        }

        public Dictionary<string, object> GetProps()
        {
            var dictionary = new Dictionary<string, object>
            {
                {BackgroundVisitsFields.foreground_time.ToString(), 0},
                {BackgroundVisitsFields.last_skew_refresh_time.ToString(), null}
            };
            return dictionary;
        }
    }
}
