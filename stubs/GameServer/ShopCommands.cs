// Stand-in for the game's server: what the player gets for resources (gacha spins, in-game packs, merchants, the
// explorer) and the store's purchases, which are not paid here unless PurchasesPaid is set. Written for this project.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Zaltanix.Server
{
    public static partial class GameServer
    {
        static readonly HashSet<string> PaidTransactions = new HashSet<string>();

        static void RegisterShop()
        {
            Commands["Gacha/Spin"] = Spin;
            Commands["InGame/Purchase"] = r =>
            {
                JObject pack = Static("inGames", r.Text("in_game"));
                if (pack == null) throw new Refused(InvalidRequest);
                r.Player.Spend((string)pack["resource"], (int)pack["amount"], NotEnoughResources);
                r.Player.AddResource((string)pack["result_resource"], (int)pack["amount_result"]);
                return null;
            };
            Commands["InApp/Purchase"] = r => new JObject { ["prizes"] = Purchase(r, Static("inApps", r.Text("in_app"))) };
            Commands["Sales/Purchase"] = r =>
            {
                JObject sale = r.Player.Entry("sales", r.Text("sale_id"));
                if (sale == null || (string)sale["in_app"] != r.Text("in_app")) throw new Refused(InvalidRequest);
                Purchase(r, Static("inApps", (string)sale["in_app"]));
                r.Player.Part("sales").Remove(r.Text("sale_id"));
                string tid = Guid.NewGuid().ToString("N");
                PaidTransactions.Add(tid);
                return new JObject { ["tid"] = tid, ["noSales"] = !r.Player.Part("sales").HasValues };
            };
            Commands["InApp/TestTid"] = r =>
            {
                if (!PaidTransactions.Remove(r.Text("tid"))) throw new Refused(PurchaseNotPaid);
                return null;
            };
            Commands["Sales/Refresh"] = r =>
            {
                foreach (JProperty sale in r.Player.Part("sales").Properties().ToList())
                    if ((int?)sale.Value["end_time"] > 0 && (int)sale.Value["end_time"] < r.Now) sale.Remove();
                return new JObject { ["noSales"] = !r.Player.Part("sales").HasValues };
            };
            Commands["Merchant/Buy"] = MerchantBuy;
            Commands["Merchant/Refresh"] = r =>
            {
                JObject merchant = Merchant(r, out JObject shop);
                r.Player.Spend((string)merchant["resource_refresh"], (int)merchant["refresh_price"], NotEnoughResources);
                shop["last_refresh"] = r.Now;
                shop["purchased_items"] = new JArray();
                return null;
            };
            Commands["Merchant/Update"] = r =>
            {
                foreach (JProperty shop in r.Player.Part("merchant_shops").Properties())
                {
                    JObject merchant = Static("merchants", shop.Name);
                    if (merchant != null && r.Now >= (int)shop.Value["last_refresh"] + (int)merchant["minutes_to_refresh"] * 60)
                    {
                        shop.Value["last_refresh"] = r.Now;
                        shop.Value["purchased_items"] = new JArray();
                    }
                }
                return null;
            };
            Commands["Explorer/SendToExplore"] = SendExplorer;
            Commands["Explorer/EndExploration"] = r =>
            {
                JObject explorer = r.Player.Part("explorerDynamicModel");
                int end = (int?)explorer["sendToExploreEndTime"] ?? 0;
                if (end == 0 || end > r.Now) throw new Refused(InvalidRequest);
                Explore(r.Player, explorer);
                return null;
            };
            Commands["Explorer/WatchVideo"] = r =>
            {
                JObject explorer = r.Player.Part("explorerDynamicModel");
                int hour = r.Now / 3600;
                if (r.Player.VideosHour != hour) explorer["currentWatchedVideos"] = 0;
                r.Player.VideosHour = hour;
                if ((int)explorer["currentWatchedVideos"] >= (int)ExplorerTier(explorer)["max_videos_per_hour"]) throw new Refused(InvalidRequest);
                explorer["currentWatchedVideos"] = (int)explorer["currentWatchedVideos"] + 1;
                Explore(r.Player, explorer);
                return null;
            };
            Commands["Explorer/FastForwardCall"] = r =>
            {
                JObject explorer = r.Player.Part("explorerDynamicModel");
                if (((int?)explorer["sendToExploreEndTime"] ?? 0) <= r.Now) throw new Refused(InvalidRequest);
                JObject tier = ExplorerTier(explorer);
                r.Player.Spend((string)tier["fast_forward_currency"][0], (int)tier["fast_forward_cost"][0], NotEnoughResources);
                explorer["sendToExploreEndTime"] = r.Now;
                return null;
            };
            Commands["Explorer/LevelUp"] = r =>
            {
                JObject explorer = r.Player.Part("explorerDynamicModel");
                int level = (int)explorer["level"];
                if (level >= (int)data["configuration"]["explorer_max_level"] || (float)explorer["experience"] < level * level * level + 15) throw new Refused(InvalidRequest);
                explorer["experience"] = (float)explorer["experience"] - (level * level * level + 15);
                explorer["level"] = level + 1;
                explorer["tier"] = data["explorerLevels"][(level + 1).ToString()]?["tier"] ?? explorer["tier"];
                return null;
            };
        }

        // Each rune spun gives a hero of the spin's rewards (runesRewards, by the spin's id) in its rarity range
        // (fragments of it when the player has it already).
        static JObject Spin(Request r)
        {
            string id = r.Text("spin");
            JProperty spin = data["gachaSpins"].Cast<JProperty>().FirstOrDefault(s => string.Equals(s.Name, id, StringComparison.OrdinalIgnoreCase));
            if (spin == null) throw new Refused(InvalidRequest);
            string rune = (string)spin.Value["resource"];
            int count = (int)spin.Value["amount"];
            r.Player.Spend(rune, count, NotEnoughResources);
            var range = ((string)spin.Value["rarity_range"] ?? "0-99").Split('-').Select(int.Parse).ToArray();
            var heroes = Static("runesRewards", spin.Name)?["characters"].Select(c => (string)c).ToList() ?? new List<string>();
            var inRange = heroes.Where(h => (int)Static("characters", h)["rarity"] >= range[0] && (int)Static("characters", h)["rarity"] <= range[range.Length - 1]).ToList();
            if (inRange.Count > 0) heroes = inRange;
            if (heroes.Count == 0) throw new Refused(InvalidRequest);
            var prizes = new JArray();
            for (int i = 0; i < count; i++)
            {
                string hero = heroes[Dice.Next(heroes.Count)];
                prizes.Add(r.Player.Give(hero, 1, (int)Static("characters", hero)["rarity"] >= 4));
            }
            r.Player.AddStatistic("SUMMONS", count);
            return new JObject { ["prizes"] = prizes };
        }

        // An in-app's contents (its resources) for a receipt the store paid.
        static JArray Purchase(Request r, JObject inApp)
        {
            if (inApp == null) throw new Refused(InvalidRequest);
            if (!PurchasesPaid || string.IsNullOrEmpty(r.Optional("receipt"))) throw new Refused(PurchaseNotPaid);
            var prizes = new JArray();
            for (int n = 1; inApp["resource" + n] != null; n++) prizes.Add(r.Player.Give((string)inApp["resource" + n], (int)inApp["amount" + n]));
            return prizes;
        }

        static JObject Merchant(Request r, out JObject shop)
        {
            JObject merchant = Static("merchants", r.Text("merchant_id"));
            shop = r.Player.Entry("merchant_shops", r.Text("merchant_id"));
            if (merchant == null || shop == null) throw new Refused(InvalidRequest);
            return merchant;
        }

        // An item of the merchant's list, once until the merchant refreshes, for its price.
        static JObject MerchantBuy(Request r)
        {
            JObject merchant = Merchant(r, out JObject shop);
            string item = r.Text("item_id");
            int index = merchant["item_ids"]?.Select(i => (string)i).ToList().IndexOf(item) ?? -1;
            if (index < 0 || shop["purchased_items"].Any(p => (string)p == item)) throw new Refused(InvalidRequest);
            r.Player.Spend((string)merchant["resource"][index], (int)merchant["price"][index], NotEnoughResources);
            r.Player.Give((string)merchant["item_data"][index], (int)merchant["amount"][index]);
            ((JArray)shop["purchased_items"]).Add(item);
            return null;
        }

        static JObject ExplorerTier(JObject explorer)
        {
            return Static("explorerTiers", (string)explorer["tier"]) ?? throw new Refused(InvalidRequest);
        }

        static JObject SendExplorer(Request r)
        {
            JObject explorer = r.Player.Part("explorerDynamicModel");
            if (((int?)explorer["sendToExploreEndTime"] ?? 0) != 0) throw new Refused(InvalidRequest);
            JObject tier = ExplorerTier(explorer);
            r.Player.Spend((string)tier["send_price_currency"][0], (int)tier["send_price"][0], NotEnoughResources);
            explorer["sendToExploreStartTime"] = r.Now;
            explorer["sendToExploreEndTime"] = r.Now + (int)tier["exploration_duration"];
            return null;
        }

        // The explorer finds an amount of each of its tier's loot, between its min and max, and gains experience; an
        // exploration (ended, or cut short by a video) is over.
        static void Explore(Player player, JObject explorer)
        {
            JObject tier = ExplorerTier(explorer);
            var loot = new JArray();
            for (int i = 0; i < tier["loot"].Count(); i++)
                loot.Add(player.Give((string)tier["loot"][i], Dice.Next((int)tier["lootMin"][i], (int)tier["lootMax"][i] + 1)));
            explorer["loot"] = loot;
            explorer["experience"] = ((float?)explorer["experience"] ?? 0) + 1;
            explorer["sendToExploreStartTime"] = 0;
            explorer["sendToExploreEndTime"] = 0;
        }
    }
}
