/*
 * Builds the loading-end template with non-null defaults: load_time_ms starts at -1 and
 * loading_type at an empty string, with both keys from ToString on LoadingEndsFields members.
 */
using System.Collections.Generic;
namespace Zaltanix.Kongregate.Analitics
{
    /// <summary>
    ///     Class holding fields for specified event
    /// </summary>
    internal class LoadingEnds : PropsHolder
    {
        public LoadingEnds()
        {
        }

        public Dictionary<string, object> GetProps()
        {
            var dictionary = new Dictionary<string, object>();

            dictionary.Add(LoadingEndsFields.load_time_ms.ToString(), -1);
            dictionary.Add(LoadingEndsFields.loading_type.ToString(), string.Empty);
            return dictionary;
        }
    }
}
