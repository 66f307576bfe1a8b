/*
 * Json-mapped tower ranking page, in the same shape as RingsRanking and reusing its user model.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Zaltanix.Rings.Ranking
{
    public class TowerRanking
    {
        public int position = -1;
        public int total_elements = -1;
        /// <summary>
        /// Replace stops deserialized entries from adding to the default list.
        /// </summary>
        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public List<RingsRankingUserModel> ranking = new List<RingsRankingUserModel>();
    }
}
