/*
 * Holds static data fields with no behaviour: an id, a percent and a position, resource and item
 * id arrays next to their amount arrays, and a gacha string.
 */
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Rings.Config;

namespace Zaltanix.Rings.Player {
    public class ArenaSeasonStaticModel 
    {
        public string id;
        public int percent;
        public int position;
        public string[] resources;
        public int[] amounts;
        public string[] items;
        public int[] item_amounts;
        public string gacha;
    }
}
