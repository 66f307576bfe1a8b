/*
 * Models an explorer. ExplorerTier holds fixed tier data: send and fast-forward prices,
 * exploration duration, video limit and loot tables. ExplorerDynamicModel holds changing state:
 * level, tier name, send times, videos watched, experience and loot. ExplorerModel wraps one of
 * each and exposes read-only views of them. Its collection properties return new lists copied from
 * the underlying arrays, so adding or removing list entries leaves the arrays unchanged.
 */
using System;
using System.Collections.Generic;
using zaltanix.coreserver.calls.gachas;


namespace Zaltanix.Rings.Explorer {

    public class ExplorerDynamicModel {
        public int level;
        public GachaPrizesModel[] loot;
        public String tier;
        public int sendToExploreStartTime;
        public int sendToExploreEndTime;
        public int currentWatchedVideos;
        public float experience;


    }

    public class ExplorerLevel {
        public string tier;
    }

    public class ExplorerPosibleLoot {
        public string icon;
        public int min;
        public int max;

        public ExplorerPosibleLoot(string icon, int min, int max) {
            this.icon = icon;
            this.max = max;
            this.min = min;
        }
    }

    public class ExplorerModel {
        /// <summary>
        /// Both the tier and the dynamic model must be non-null before any property is read,
        /// because every property dereferences one of them.
        /// </summary>
        ExplorerTier tier;
        ExplorerDynamicModel dynamicModel;

        public ExplorerModel(ExplorerTier staticModel, ExplorerDynamicModel dynamicModel) {
            this.tier = staticModel;
            this.dynamicModel = dynamicModel;
        }

        public int Level => dynamicModel.level;
        public string Tier => dynamicModel.tier;

        public List<GachaPrizesModel> Loot {
            get {
                GachaPrizesModel[] lootArray = dynamicModel.loot;
                // A missing loot array yields an empty list instead of null, so callers can
                // iterate without a null check.
                if (lootArray == null) {
                    lootArray = new GachaPrizesModel[0];
                }
                return new List<GachaPrizesModel>(lootArray);
            }
        }

        /// <summary>
        /// These four price properties pass tier arrays straight to the List constructor, which
        /// throws ArgumentNullException if an array is null. The tier must therefore supply all
        /// four arrays.
        /// </summary>
        public List<int> SendPrice => new List<int>(tier.send_price);
        public List<string> SendPriceCurrency => new List<string>(tier.send_price_currency);

        public List<int> FastForwardPrice => new List<int>(tier.fast_forward_cost);
        public List<string> FastForwardCurrency => new List<string>(tier.fast_forward_currency);

        public int SendToExploreStartTime => dynamicModel.sendToExploreStartTime;
        public int SendToExploreEndTime => dynamicModel.sendToExploreEndTime;
        public int WatchedVideos => dynamicModel.currentWatchedVideos;
        public int MaxVideosPerHour => tier.max_videos_per_hour;
        public int ExplorationDuration => tier.exploration_duration;
        public float currentExperience => dynamicModel.experience;


        public List<ExplorerPosibleLoot> GetPosibleLoot()
        {
            var posibleLoot = new List<ExplorerPosibleLoot>();

            // Entries are paired by index across loot, lootMin and lootMax: loot[1], for example,
            // takes lootMin[1] and lootMax[1]. The min and max arrays must be at least as long as
            // loot, or indexing throws.
            for (int i = 0; i < tier.loot.Length; i++)
            {
                ExplorerPosibleLoot posible = new ExplorerPosibleLoot(tier.loot[i], tier.lootMin[i], tier.lootMax[i] );
                posibleLoot.Add(posible);

            }

            return posibleLoot;
        }
    }

    public class ExplorerTier {
        public string[] loot;
        public int[] lootMin;
        public int[] lootMax;
        public int[] send_price;
        public string[] send_price_currency;
        public int exploration_duration;
        public string[] fast_forward_currency;
        public int[] fast_forward_cost;
        public int max_videos_per_hour;
    }
}
