/*
 * Builds ids as ID, the UTC timestamp, a dash and a random number from 100000 to int.MaxValue
 * minus one.
 */
using System;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using UnityEngine;

namespace Zaltanix.Core.Game.Utils {

    public class RandomIdGenerator
    {
        public static string GenerateNewId()
        {
            return "ID" + DateTime.UtcNow.ToTimestamp() + "-" + UnityEngine.Random.Range(100_000, int.MaxValue);
        }
    }

}
