/*
 * Builds the session_starts property set by merging the common properties with the session-start
 * properties, both taken from injected collectors.
 */
using Zaltanix.Kongregate.Analitics;
using Zaltanix.Kongregate.Analytics.Collectors;
using Zaltanix.Kongregate.Analytics.Fields;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Zaltanix.Kongregate.Analitics
{
    public class KongregateAnalyticsProvider
    {
        [Inject]
        private CommonPropsCollector commonPropsCollector;

        [Inject]
        private SessionStartsCollector sessionStartsPropsCollector;

        public Dictionary<string, object> GetSessionStartsProps()
        {
            return MergeDictionaries(commonPropsCollector.Collect(), sessionStartsPropsCollector.Collect());
        }

        /// <summary>
        /// Copies a and then b into a new dictionary, leaving both inputs unchanged. Dictionary.Add
        /// throws ArgumentException on a repeated key, so the two collectors must return disjoint
        /// keys.
        /// </summary>
        private Dictionary<string, object> MergeDictionaries(Dictionary<string, object> a, Dictionary<string, object> b)
        {
            var merged = new Dictionary<string, object>();

            foreach (KeyValuePair<string, object> it in a)
            {
                merged.Add(it.Key, it.Value);
            }
            foreach (KeyValuePair<string, object> it in b)
            {
                merged.Add(it.Key, it.Value);
            }

            return merged;
        }
    }
}
