/*
 * Static template data for rings: rarity, a tab id and the cost table for each improvement level,
 * read from JSON.
 */
using zaltanix.corebase;
using Newtonsoft.Json;

namespace Zaltanix.Rings.Items
{
    public class ItemRingStaticModel : ItemStaticModel
    {
        [JsonProperty]
        public readonly int rarity;

        [JsonProperty]
        public readonly string tab_id;

        [JsonProperty]
        int[] improving_cost;

        /// <summary>
        /// Returns a clone, so callers cannot alter the template's stored cost table.
        /// </summary>
        [JsonIgnore]
        public int[] InprovingCosts
        {
            get
            {
                return (int[])improving_cost.Clone();
            }
        }
    }
}
