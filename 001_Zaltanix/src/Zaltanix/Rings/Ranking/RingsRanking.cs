/*
 * Json-mapped ranking page: the player's position, the total entry count, and the listed users
 * with their scores.
 */
using System.Collections.Generic;
using zaltanix.resources;
using Zaltanix.Rings.Base;
using Newtonsoft.Json;

namespace Zaltanix.Rings.Ranking
{
    public class RingsRanking
    {
        /// <summary>
        /// -1 means the value was absent from the data.
        /// </summary>
        public int position = -1;
        public int total_elements = -1;
        /// <summary>
        /// With Replace, Json.NET assigns a new list instead of appending to the default one.
        /// </summary>
        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public List<RingsRankingUserModel> ranking = new List<RingsRankingUserModel>();
    }

    public class RingsRankingUserModel : RingsUserModel
    {
        public long ranking_score;
    }
}
