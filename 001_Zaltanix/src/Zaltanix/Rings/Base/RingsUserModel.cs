/*
 * User profile extended with Rings fields. On deserialization, arena_defense is replaced by a new
 * ArenaRival built from the JSON instead of filling in the default instance.
 */
using Zaltanix.Rings.Calls.Arena;
using zaltanix.corebase.user;
using Newtonsoft.Json;
using System;

namespace Zaltanix.Rings.Base
{
    public class RingsUserModel : UserModel
    {
        public string kongId = string.Empty;
        public string kongUserName = string.Empty;

        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public ArenaRival arena_defense = new ArenaRival();
        [JsonProperty]
        public string avatar_character = string.Empty;
    }
}
