// Stand-in for the game's server: battles (campaign levels, the tower, the arena against other players' or made-up
// rivals' teams) and the island's bosses. A battle is started (paid in energy or tickets) with a team, and ended
// with the enemies killed: killing every enemy of every wave wins it, which gives the level's rewards and progress;
// the team gets experience for the enemies killed either way. Written for this project.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Zaltanix.Server
{
    public static partial class GameServer
    {
        const int TowerSeasonSeconds = 7 * 24 * 3600;
        const int ArenaRivals = 3;

        static void RegisterBattles()
        {
            Commands["User/StartLevel"] = r => StartLevel(r, false);
            Commands["User/StartTowerLevel"] = r => StartLevel(r, true);
            Commands["User/EndLevel"] = EndLevel;
            Commands["TowerService/RefreshTower"] = RefreshTower;
            Commands["Arena/SetDefense"] = SetDefense;
            Commands["Arena/RefreshRivals"] = r =>
            {
                RefreshRivals(r);
                return null;
            };
            Commands["Arena/PrepareBattle"] = r =>
            {
                string rival = r.Text("rival_id");
                if (!r.Player.Rivals.ContainsKey(rival)) throw new Refused(InvalidRequest);
                r.Player.Battle = new JObject { ["rival"] = rival };
                return new JObject { ["rivalDynamicData"] = r.Player.Rivals[rival].DeepClone() };
            };
            Commands["Arena/StartBattle"] = r =>
            {
                if ((string)r.Player.Battle?["rival"] == null) throw new Refused(InvalidRequest);
                r.Player.Spend("arena_tickets", (int)Static("zoneLevels", "ARENA_1")["cost"], NotEnoughResources);
                r.Player.Battle["started"] = true;
                return null;
            };
            Commands["Arena/EndBattle"] = EndArenaBattle;
            Commands["Bosses/Invoke"] = InvokeBoss;
            Commands["Bosses/Refresh"] = r =>
            {
                foreach (JProperty boss in r.Player.Part("bosses").Properties().ToList())
                    if ((int)boss.Value["end_invocation"] <= r.Now) boss.Remove();
                return null;
            };
        }

        // The team must be the player's characters (and, in the tower, rested since their last tower battle).
        static JObject StartLevel(Request r, bool tower)
        {
            string levelId = r.Text("level");
            JObject level = Static("zoneLevels", levelId);
            List<string> team = r.List("characters");
            if (level == null || team.Count == 0 || team.Any(c => r.Player.Entry("characters", c) == null) || levelId.StartsWith("TOWER") != tower)
                throw new Refused(InvalidRequest);
            if (tower)
            {
                if ((int)level["level_number"] != ProgressLevel(r.Player, levelId) + 1) throw new Refused(InvalidRequest);
                int lockTime = (int)data["configuration"]["tower_lock_time"] * 3600;
                foreach (string id in team)
                {
                    JObject character = r.Player.Entry("characters", id);
                    if ((int)character["TowerNextAvailableTime"] > r.Now) throw new Refused(InvalidRequest);
                    character["TowerNextAvailableTime"] = r.Now + lockTime;
                }
            }
            r.Player.Spend("energy", (int)level["cost"], NotEnoughResources);
            r.Player.Battle = new JObject { ["level"] = levelId, ["team"] = new JArray(team) };
            return null;
        }

        static JObject EndLevel(Request r)
        {
            string levelId = r.Text("level");
            JObject battle = r.Player.Battle;
            if ((string)battle?["level"] != levelId) throw new Refused(InvalidRequest);
            JObject level = Static("zoneLevels", levelId);
            var killed = Pairs(r.Optional("killed"));
            var enemies = new List<string>();
            for (int wave = 1; wave <= (int)level["waves"]; wave++)
                enemies.AddRange(level["wave" + wave + "_characters"].Select(e => (string)e).Where(e => e != "none"));
            var left = new List<string>(enemies);
            foreach (var enemy in killed) left.Remove(enemy.Key);
            bool won = left.Count == 0;

            int killedLevels = killed.Sum(e => e.Value);
            int experience = (int)(killedLevels * 10 * (float)level["experience_multiplier"]);
            foreach (string id in battle["team"].Select(t => (string)t))
                if (r.Player.Entry("characters", id) != null) r.Player.AddExperience(r.Player.Entry("characters", id), experience);

            var loot = new JArray();
            if (won)
            {
                loot.Add(r.Player.Give("gold", killedLevels * 10));
                foreach (string item in level["reward_items"].Concat(level["reward_characters"]).Select(i => (string)i))
                    loot.Add(r.Player.Give(item, 1));
                JObject special = Static("towerSpecialPrizes", levelId);
                if (special != null) loot.Add(r.Player.Give((string)special["special_loot"], (int)special["special_amount"], true));
                r.Player.AddExperience(r.Player.MainCharacter, (int)level["cost"] * 5);
                string progress = ProgressOf(levelId);
                JObject kept = r.Player.Entry("progress", progress);
                if (kept == null) r.Player.Part("progress")[progress] = kept = new JObject { ["id"] = progress, ["currentLevel"] = 0 };
                kept["currentLevel"] = Math.Max((int)kept["currentLevel"], (int)level["level_number"]);
                if (progress == "TOWER") r.Player.Dynamic["tower_current_score"] = (int)kept["currentLevel"];
                r.Player.AddStatistic("WIN_PVE", 1);
            }
            r.Player.Battle = null;
            return new JObject { ["loot"] = loot };
        }

        // The progress a level counts in: its zone and difficulty (CHAPTER1_EASY), or the zone alone (TOWER).
        static string ProgressOf(string levelId)
        {
            foreach (JProperty zone in data["zones"].Cast<JProperty>())
                foreach (string difficulty in new[] { "easy", "medium", "hard" })
                    if (zone.Value[difficulty]?.Any(l => (string)l == levelId) == true)
                        return zone.Name == "TOWER" ? zone.Name : zone.Name + "_" + difficulty.ToUpper();
            return levelId;
        }

        static int ProgressLevel(Player player, string levelId)
        {
            return (int?)player.Entry("progress", ProgressOf(levelId))?["currentLevel"] ?? 0;
        }

        // "id,level,id,level..." as pairs.
        static List<KeyValuePair<string, int>> Pairs(string list)
        {
            var parts = (list ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            var pairs = new List<KeyValuePair<string, int>>();
            for (int i = 0; i + 1 < parts.Length; i += 2)
            {
                int value;
                int.TryParse(parts[i + 1], out value);
                pairs.Add(new KeyValuePair<string, int>(parts[i], value));
            }
            return pairs;
        }

        // A new season starts when the last one is over: the tower starts again and its last standing is kept.
        static JObject RefreshTower(Request r)
        {
            JObject dynamic = r.Player.Dynamic;
            if (r.Now >= (int?)dynamic["towerNextSeason"])
            {
                dynamic["towerLastSeason"] = dynamic["towerCurrentSeason"];
                dynamic["towerCurrentSeason"] = r.Now;
                dynamic["towerNextSeason"] = r.Now + TowerSeasonSeconds;
                dynamic["last_tower_ranking"] = dynamic["tower_ranking"]?.DeepClone();
                dynamic["tower_last_position"] = dynamic["tower_current_position"]?.DeepClone() ?? -1;
                dynamic["tower_last_score"] = dynamic["tower_current_score"]?.DeepClone() ?? -1;
                dynamic["tower_current_score"] = 0;
                r.Player.Part("progress")["TOWER"] = new JObject { ["id"] = "TOWER", ["currentLevel"] = 0 };
                foreach (JProperty character in r.Player.Part("characters").Properties()) character.Value["TowerNextAvailableTime"] = 0;
            }
            var ranking = Players.Values.OrderByDescending(p => ProgressLevel(p, "TOWER_LEVEL_1")).ToList();
            dynamic["tower_current_position"] = ranking.IndexOf(r.Player) + 1;
            dynamic["tower_ranking"] = Ranking(ranking, p => ProgressLevel(p, "TOWER_LEVEL_1"), r.Player);
            return null;
        }

        static JObject Ranking(List<Player> ordered, Func<Player, long> score, Player player)
        {
            var entries = new JArray(ordered.Take(50).Select(p =>
            {
                var entry = (JObject)p.User.DeepClone();
                entry.Remove("resources");
                entry["ranking_score"] = score(p);
                if (entry["arena_defense"] is JObject defense) defense["elo"] = entry["elo"];
                return entry;
            }));
            return new JObject { ["position"] = ordered.IndexOf(player), ["total_elements"] = ordered.Count, ["ranking"] = entries };
        }

        // ---- arena ----

        static JObject SetDefense(Request r)
        {
            List<string> team = r.List("defense_list");
            if (team.Count == 0 || team.Count > 4 || team.Any(c => r.Player.Entry("characters", c) == null)) throw new Refused(InvalidRequest);
            r.Player.User["arena_defense"] = Rival(r.Player.User, team.Select(id => r.Player.Entry("characters", id)));
            int refreshError = None;
            if (r.Optional("refresh_rivals") == "True" || r.Optional("refresh_rivals") == "true") RefreshRivals(r);
            return new JObject { ["refresh_error_code"] = refreshError };
        }

        // The other players with a defense team, then made-up rivals with heroes near the player's level.
        static void RefreshRivals(Request r)
        {
            Player player = r.Player;
            player.Rivals.Clear();
            var rivals = new JArray();
            foreach (Player other in Players.Values.Where(p => p != player && p.User["arena_defense"]?["characters"]?.Any() == true).Take(ArenaRivals))
            {
                var team = other.User["arena_defense"]["characters"].Select(c => other.Entry("characters", (string)c["dynamicId"])).Where(c => c != null).ToList();
                var rival = Rival(other.User, team);
                rivals.Add(rival);
                player.Rivals[(string)rival["id"]] = TeamData(team.Select(c => (JObject)c.DeepClone()).ToList());
            }
            int level = (int)player.Part("characters").Properties().Select(c => (int)c.Value["level"]).DefaultIfEmpty(0).Average();
            var heroes = data["characters"].Cast<JProperty>().Where(c => c.Name.StartsWith("HERO_")).Select(c => c.Name).ToList();
            for (int n = rivals.Count; n < ArenaRivals && heroes.Count > 0; n++)
            {
                string id = "bot_" + player.Id + "_" + r.Now + "_" + n;
                var team = new List<JObject>();
                for (int i = 0; i < 3; i++)
                {
                    string template = heroes[Dice.Next(heroes.Count)];
                    team.Add(new JObject
                    {
                        ["id"] = id + "_" + i, ["templateId"] = template, ["level"] = Math.Max(0, level + Dice.Next(-1, 2)), ["xp"] = 0,
                        ["inventories"] = new JArray(), ["TowerNextAvailableTime"] = 0,
                        ["skills"] = new JArray(Static("characters", template)["skills"].Select(s => new JObject { ["id"] = s, ["level"] = 0, ["tier"] = "TIER_1" }))
                    });
                }
                int elo = Math.Max(0, (int)player.User["elo"] + Dice.Next(-100, 101));
                var user = new JObject { ["id_user"] = id, ["nick"] = "Rival" + (100 + Dice.Next(900)) + "#" + (1000 + n), ["elo"] = elo, ["avatar_character"] = team[0]["templateId"] };
                rivals.Add(Rival(user, team));
                player.Rivals[id] = TeamData(team);
            }
            JObject arena = player.Part("arena");
            arena["last_refresh_time"] = r.Now;
            arena["rivals"] = rivals;
        }

        static JObject Rival(JObject user, IEnumerable<JObject> team)
        {
            var characters = team.ToList();
            return new JObject
            {
                ["id"] = user["id_user"], ["nick"] = user["nick"], ["avatar"] = user["avatar_character"], ["elo"] = user["elo"],
                ["level"] = characters.Select(c => (int)c["level"]).DefaultIfEmpty(0).Max(), ["defeated"] = false, ["arena_rank"] = ArenaRank((int)user["elo"]),
                ["characters"] = new JArray(characters.Select(c => new JObject
                {
                    ["staticId"] = c["templateId"], ["dynamicId"] = c["id"], ["level"] = c["level"], ["rarity"] = Static("characters", (string)c["templateId"])["rarity"]
                }))
            };
        }

        // A rival's data as the client reads a player's: the team's characters.
        static JObject TeamData(List<JObject> team)
        {
            return new JObject
            {
                ["main_character"] = team.Count > 0 ? team[0]["id"] : null,
                ["characters"] = new JObject(team.Select(c => new JProperty((string)c["id"], c))),
                ["items"] = new JObject(), ["inventories"] = new JObject()
            };
        }

        static string ArenaRank(int elo)
        {
            return data["arenas"].Cast<JProperty>().Where(a => elo >= (int)a.Value["min_elo"]).Select(a => a.Name).LastOrDefault() ?? "";
        }

        // Winning (every rival's character killed) takes elo from the rival by the elo difference.
        static JObject EndArenaBattle(Request r)
        {
            string rivalId = r.Text("rival_id");
            if ((string)r.Player.Battle?["rival"] != rivalId || (bool?)r.Player.Battle["started"] != true) throw new Refused(InvalidRequest);
            var team = ((JObject)r.Player.Rivals[rivalId]["characters"]).Properties().Select(p => p.Name).ToList();
            bool won = team.All(id => Pairs(r.Optional("killed")).Any(k => k.Key == id));
            JArray rivals = (JArray)r.Player.Part("arena")["rivals"];
            JObject rival = rivals?.Cast<JObject>().FirstOrDefault(x => (string)x["id"] == rivalId);
            int elo = (int)r.Player.User["elo"], rivalElo = (int?)rival?["elo"] ?? elo;
            int change = Math.Max(5, Math.Min(40, 20 + (rivalElo - elo) / 20)) * (won ? 1 : -1);
            r.Player.User["elo"] = Math.Max(0, elo + change);
            r.Player.User["arena_rank"] = ArenaRank((int)r.Player.User["elo"]);
            var loot = new JArray();
            if (won)
            {
                if (rival != null) rival["defeated"] = true;
                loot.Add(r.Player.Give("arena_points", Math.Abs(change)));
                loot.Add(r.Player.Give("gold", 100 * team.Count));
            }
            Player other;
            if (Players.TryGetValue(rivalId, out other)) other.User["elo"] = Math.Max(0, (int)other.User["elo"] - change);
            r.Player.AddStatistic("PLAY_PVP", 1);
            var ranking = Players.Values.OrderByDescending(p => (int)p.User["elo"]).ToList();
            r.Player.Dynamic["global_ranking"] = Ranking(ranking, p => (int)p.User["elo"], r.Player);
            r.Player.Battle = null;
            return new JObject { ["loot"] = loot, ["user_leaderboard_change"] = change, ["rival_leaderboard_change"] = -change };
        }

        // ---- bosses ----

        // A boss is summoned with its runes and stays on the island for its minutes.
        static JObject InvokeBoss(Request r)
        {
            string id = r.Text("boss_id");
            JObject boss = Static("bossInfo", id);
            if (boss == null) throw new Refused(InvalidRequest);
            r.Player.Spend((string)boss["id_resource"], (int)boss["amount_resource"], NotEnoughResources);
            int start = r.Time();
            r.Player.Part("bosses")[id] = new JObject
            {
                ["id"] = id, ["invoked_by"] = r.Player.Nick, ["invoked_by_avatar"] = r.Player.User["avatar_character"], ["invoked_by_id"] = r.Player.Id,
                ["start_invocation"] = start, ["end_invocation"] = start + (int)boss["minutes_active"] * 60
            };
            return new JObject { ["message"] = r.Player.Nick };
        }
    }
}
