/*
 * Holds data only: an id, an unlock key, resource and item id arrays next to their amount arrays,
 * and a next_level string.
 */
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Rings.Config;

namespace Zaltanix.Rings.Player {
    public class PlayerLevelingStaticModel 
    {
        public string id;
        public string unlock_key;
        public string[] resources;
        public int[] amounts;
        public string[] items;
        public int[] item_amounts;
        public string next_level;
    }
}
