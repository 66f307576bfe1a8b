// Stand-in for the game's server: the island's buildings, by the same rules the client's buildings logic runs
// (building and upgrading for each level's costs and time, or at once for the premium resource; production by hour
// into the building's store up to its storage; collecting; boosting). Written for this project.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Zaltanix.Server
{
    public static partial class GameServer
    {
        static void RegisterBuildings()
        {
            Commands["Rings/BuildingService/Create"] = r =>
            {
                JObject building = CreateBuilding(r, r.Text("id"), r.Text("templateId"), false);
                building["position"] = r.Number("position");
                return null;
            };
            Commands["Rings/BuildingService/Move"] = r =>
            {
                Building(r)["position"] = r.Number("position");
                return null;
            };
            Commands["BuildingService/CreateMainBuilding"] = r =>
            {
                string main = data["buildings"].Cast<JProperty>().First(b => (bool?)b.Value["main"] == true).Name;
                CreateBuilding(r, main, main, false);
                return null;
            };
            Commands["BuildingService/Create"] = r =>
            {
                CreateBuilding(r, r.Text("id"), r.Text("staticId"), false);
                return null;
            };
            Commands["BuildingService/CreateInstantly"] = r =>
            {
                CreateBuilding(r, r.Text("id"), r.Text("staticId"), true);
                return null;
            };
            Commands["BuildingService/LevelUp"] = r => LevelUp(r, false);
            Commands["BuildingService/LevelUpInstantly"] = r => LevelUp(r, true);
            Commands["BuildingService/FinishLevelUp"] = r =>
            {
                JObject building = Building(r);
                if ((int)building["bIsBuilding"] == 0) throw new Refused(BuildingsInvalidOperation);
                if (RemainingBuildTime(building, r.Time()) > 0) throw new Refused(BuildingsNotFinished);
                FinishBuilding(r, building, r.Time());
                return null;
            };
            Commands["BuildingService/FinishLevelUpInstantly"] = r =>
            {
                JObject building = Building(r);
                if ((int)building["bIsBuilding"] == 0) throw new Refused(BuildingsInvalidOperation);
                r.Player.Spend(PremiumResource(), TimeInPremium(RemainingBuildTime(building, r.Time())), BuildingsNotEnoughResources);
                FinishBuilding(r, building, r.Time());
                return null;
            };
            Commands["BuildingService/CancelLevelUp"] = r =>
            {
                JObject building = Building(r);
                if ((int)building["bIsBuilding"] == 0) throw new Refused(BuildingsInvalidOperation);
                foreach (var cost in LevelCosts(BuildingTemplate(building), (int)building["level"])) r.Player.AddResource(cost.Key, cost.Value);
                building["bIsBuilding"] = 0;
                building["level"] = (int)building["level"] - 1;
                if ((int)building["level"] < 0) r.Player.Part("buildings").Remove((string)building["id"]);
                return null;
            };
            Commands["BuildingService/Produce"] = r =>
            {
                JObject building = Building(r);
                Produce(building, r.Time(), At(BuildingTemplate(building)["resource_storage"], (int)building["level"]));
                return null;
            };
            Commands["BuildingService/Collect"] = Collect;
            Commands["BuildingService/Boost"] = Boost;
        }

        static JObject Building(Request r)
        {
            JObject building = r.Player.Entry("buildings", r.Text("id"));
            if (building == null) throw new Refused(BuildingsInvalidOperation);
            return building;
        }

        static JObject BuildingTemplate(JObject building)
        {
            return Static("buildings", (string)building["templateId"]);
        }

        static JObject CreateBuilding(Request r, string id, string templateId, bool instantly)
        {
            JObject template = Static("buildings", templateId);
            if (template == null || r.Player.Entry("buildings", id) != null) throw new Refused(BuildingsInvalidOperation);
            int time = r.Time();
            var building = new JObject
            {
                ["id"] = id, ["templateId"] = templateId, ["level"] = 0, ["position"] = 0, ["bIsBuilding"] = 0, ["buildStartTime"] = time,
                ["bIsBoosted"] = 0, ["boostEndTime"] = 0, ["lastProductionTime"] = time, ["stored"] = 0
            };
            StartBuildingLevel(r, building, template, instantly, time);
            r.Player.Part("buildings")[id] = building;
            return building;
        }

        static JObject LevelUp(Request r, bool instantly)
        {
            JObject building = Building(r);
            JObject template = BuildingTemplate(building);
            int level = (int)building["level"] + 1, time = r.Time();
            int maxLevel = (int)template["max_level"] > 0 ? (int)template["max_level"] : template["build_cost_1"].Count() - 1;
            if ((int)building["bIsBuilding"] != 0 || level > maxLevel) throw new Refused(BuildingsInvalidOperation);
            Produce(building, time, At(template["resource_storage"], level - 1));
            building["level"] = level;
            StartBuildingLevel(r, building, template, instantly, time);
            return null;
        }

        // Pays the level's costs (and, done at once, its build time in the premium resource), then builds it: at
        // once when it takes no time.
        static void StartBuildingLevel(Request r, JObject building, JObject template, bool instantly, int time)
        {
            int level = (int)building["level"], duration = At(template["build_duration"], level);
            var costs = LevelCosts(template, level);
            if (instantly) costs.Add(new KeyValuePair<string, int>(PremiumResource(), TimeInPremium(duration)));
            foreach (var cost in costs)
                if (r.Player.Resource(cost.Key) < costs.Where(c => c.Key == cost.Key).Sum(c => c.Value)) throw new Refused(BuildingsNotEnoughResources);
            foreach (var cost in costs) r.Player.AddResource(cost.Key, -cost.Value);
            building["buildStartTime"] = time;
            if (instantly || duration <= 0) FinishBuilding(r, building, time);
            else building["bIsBuilding"] = 1;
        }

        // A level built gives the main character its experience.
        static void FinishBuilding(Request r, JObject building, int time)
        {
            building["bIsBuilding"] = 0;
            building["lastProductionTime"] = time;
            JObject main = r.Player.MainCharacter;
            if (main != null) main["xp"] = (int)main["xp"] + At(BuildingTemplate(building)["xp"], (int)building["level"]);
        }

        static List<KeyValuePair<string, int>> LevelCosts(JObject template, int level)
        {
            var costs = new List<KeyValuePair<string, int>>();
            foreach (string n in new[] { "1", "2" })
            {
                string resource = (string)template["build_resource_" + n]?.ElementAtOrDefault(level);
                int amount = At(template["build_cost_" + n], level);
                if (!string.IsNullOrEmpty(resource) && amount > 0) costs.Add(new KeyValuePair<string, int>(resource, amount));
            }
            return costs;
        }

        static int RemainingBuildTime(JObject building, int time)
        {
            if ((int)building["bIsBuilding"] == 0) return 0;
            return Math.Max(0, (int)building["buildStartTime"] + At(BuildingTemplate(building)["build_duration"], (int)building["level"]) - time);
        }

        static string PremiumResource()
        {
            return data["resources"].Cast<JProperty>().Where(p => (bool?)p.Value["premium"] == true).Select(p => p.Name).FirstOrDefault();
        }

        // The premium price of a time by the "time" resource's conversion table: on the line between the ranges
        // around it (or the first range that holds it), past the last range at its price per unit; rounded up.
        static int TimeInPremium(int seconds)
        {
            JObject time = Static("resources", "time");
            if (seconds <= 0 || time?["premium_conversion_range"] == null) return 0;
            var ranges = time["premium_conversion_range"].Select(v => (int)v).ToArray();
            var values = time["premium_conversion_value"].Select(v => (int)v).ToArray();
            bool interpolate = (bool?)time["interpolate_conversion"] == true;
            int fromAmount = 0, fromValue = 0;
            for (int i = 0; i < ranges.Length; i++)
            {
                if (seconds <= ranges[i])
                {
                    if (!interpolate) return values[i];
                    double part = ranges[i] == fromAmount ? 1.0 : (double)(seconds - fromAmount) / (ranges[i] - fromAmount);
                    return (int)Math.Ceiling(fromValue + part * (values[i] - fromValue));
                }
                fromAmount = ranges[i];
                fromValue = values[i];
            }
            return (int)Math.Ceiling((double)seconds * values[values.Length - 1] / ranges[ranges.Length - 1]);
        }

        // Whole units made since the last production go to the store, up to the limit; the time of a part unit is
        // kept. Nothing is made while building.
        static void Produce(JObject building, int time, int limit)
        {
            JObject template = BuildingTemplate(building);
            int level = (int)building["level"], perHour = At(template["resource_production"], level);
            if ((int)building["bIsBoosted"] != 0) perHour *= Math.Max(1, (int?)template["boost_factor"] ?? 1);
            if ((int)building["bIsBuilding"] != 0 || perHour <= 0)
            {
                building["lastProductionTime"] = Math.Max((int)building["lastProductionTime"], time);
                return;
            }
            int last = (int)building["lastProductionTime"];
            if (time <= last) return;
            int units = (int)((long)(time - last) * perHour / 3600);
            if ((int)building["stored"] + units >= limit)
            {
                building["stored"] = Math.Max((int)building["stored"], limit);
                building["lastProductionTime"] = time;
                return;
            }
            building["stored"] = (int)building["stored"] + units;
            building["lastProductionTime"] = last + (int)((long)units * 3600 / perHour);
        }

        // Produces (up to the building's storage, or up to the room left in the player's capacity for the resource
        // when it does not produce when full) and moves the store into the player's resources.
        static JObject Collect(Request r)
        {
            JObject building = Building(r);
            JObject template = BuildingTemplate(building);
            int level = (int)building["level"], time = r.Time();
            string resource = (string)template["resource_produced"]?.ElementAtOrDefault(level);
            int storage = At(template["resource_storage"], level);
            if ((bool?)template["produce_when_full"] == true || resource == null) Produce(building, time, storage);
            else Produce(building, time, Math.Min(storage, Math.Max(0, Capacity(r.Player, resource) - r.Player.Resource(resource))));
            int collected = (int)building["stored"];
            building["stored"] = 0;
            if (resource != null) r.Player.AddResource(resource, collected);
            return new JObject { ["collected"] = collected };
        }

        static int Capacity(Player player, string resource)
        {
            return player.Part("buildings").Properties().Select(p => (JObject)p.Value).Sum(b =>
            {
                JObject template = BuildingTemplate(b);
                int level = (int)b["level"];
                return template != null && (string)template["resource_produced"]?.ElementAtOrDefault(level) == resource ? At(template["resource_storage"], level) : 0;
            });
        }

        static JObject Boost(Request r)
        {
            JObject building = Building(r);
            JObject template = BuildingTemplate(building);
            int time = r.Time();
            if ((int)building["bIsBuilding"] != 0 || (int)building["bIsBoosted"] != 0 || ((int?)template["boost_duration"] ?? 0) <= 0)
                throw new Refused(BuildingsInvalidOperation);
            r.Player.Spend((string)template["boost_resource"], (int)template["boost_cost"], BuildingsNotEnoughResources);
            Produce(building, time, At(template["resource_storage"], (int)building["level"]));
            building["bIsBoosted"] = 1;
            building["boostEndTime"] = time + (int)template["boost_duration"];
            return null;
        }

        static int At(JToken values, int index)
        {
            return values != null && index >= 0 && index < values.Count() ? (int)values[index] : 0;
        }
    }
}
