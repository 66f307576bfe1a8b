/*
 * Read-only bonus record; JsonProperty lets Json.NET set its readonly fields.
 */
using Newtonsoft.Json;

namespace Zaltanix.Rings.Base
{
    public class RingBonusModel
    {

        [JsonProperty]
        public readonly string id;
        [JsonProperty]
        public readonly string stat_modified;
        [JsonProperty]
        public readonly string bonus;

    }
}
