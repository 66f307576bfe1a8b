/*
 * Returns a new one-entry dictionary for invalid-state events, holding only the reason key, taken
 * from its InvalidStatesFields member and set to null.
 */
using System.Collections.Generic;
namespace Zaltanix.Kongregate.Analitics
{
    /// <summary>
    ///     Class holding fields for specified event
    /// </summary>
    class InvalidStates : PropsHolder
    {
        public InvalidStates()
        {
        }

        public Dictionary<string, object> GetProps()
        {
            var dictionary = new Dictionary<string, object>
            {
                {InvalidStatesFields.reason.ToString(), null}
            };
            return dictionary;
        }
    }
}
