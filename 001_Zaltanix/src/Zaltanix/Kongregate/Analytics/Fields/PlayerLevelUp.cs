/*
 * Provides the level-up template with one entry, new_level, keyed by ToString on its
 * PlayerLevelUpFields member and starting at 0 in a new dictionary per call.
 */
using System.Collections.Generic;
namespace Zaltanix.Kongregate.Analytics.Fields
{
    /// <summary>
    ///     Class holding fields for specified event
    /// </summary>
    class PlayerLevelUp : Zaltanix.Kongregate.Analitics.PropsHolder
    {
        public PlayerLevelUp()
        {
        }

        public Dictionary<string, object> GetProps()
        {
            var dictionary = new Dictionary<string, object>
            {
                {PlayerLevelUpFields.new_level.ToString(), 0}
            };
            return dictionary;
        }
    }
}
