/*
 * Holds data only: an id and an array of character strings.
 */
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Rings.Config;

namespace Zaltanix.Rings.Player {
    public class RunneRewardsModel 
    {
        public string id;
        public string[] characters;
    }
}
