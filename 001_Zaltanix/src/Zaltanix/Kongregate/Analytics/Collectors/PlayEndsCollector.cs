/*
 * Turns a finished battle's BattleConfig, plus an optional array of gacha prizes, into battle-end
 * properties. It starts from the PlayEnds template, derives mode and energy values, reads the
 * attempt count from the injected statistics under the key TRIES_CHAPTER followed by the level
 * name, then folds the prizes into currency and resource changes.
 */
using System.Collections.Generic;
using Zaltanix.Frameworks.Statistics;
using Zaltanix.Kongregate.Analitics;
using Zaltanix.Rings.Battle;
using zaltanix.coreserver.calls.gachas;
using Newtonsoft.Json;
using Zenject;


namespace Zaltanix.Kongregate.Analytics.Collectors
{
    internal class PlayEndsCollector : PropCollector
    {
        /// <summary>
        /// Filled by Zenject field injection; an instance created with new and never injected
        /// leaves this null, and Collect then throws at the attempt-count step.
        /// </summary>
        [Inject] private StatisticsSystem statistics;

        public PlayEndsCollector()
        {
        }

        public override Dictionary<string, object> Collect(params object[] list)
        {
            props = new PlayEnds().GetProps();
            var bc = (BattleConfig) list[0];
            var mode = string.Empty;
            // Boss and tower flags win over the level name; otherwise a name containing TEMPLE
            // gives Temple, and any other name uses the battle type name, e.g. ARENA.
            if (bc.isBoss)
            {
                mode = "Boss";
            }
            else if (bc.isTower)
            {
                mode = "Tower";
            }
            else if (!bc.levelName.Contains("TEMPLE"))
            {
                mode = bc.battleType.ToString();
            }
            else if (bc.levelName.Contains("TEMPLE"))
            {
                mode = "Temple";
            }
            var pveUse = bc.Energy;
            // Energy counts as pve use for every battle type, while pvp use is 1 for arena and 0
            // otherwise.
            var pvpUse = bc.battleType == BattleType.ARENA ? 1 : 0;
            SetProp(PlayEndsFields.play_id, bc.BattleID);
            SetProp(PlayEndsFields.mode, mode);
            if (bc.battleType == BattleType.ARENA)
            {
                // SetProp keys by member name only, so PlayStartsFields members here and for
                // mission_number hit the same entries as the PlayEnds template.
                SetProp(PlayStartsFields.defender_id, bc.rivaId);
                SetProp(PlayEndsFields.leaderboard_change, bc.user_leaderboard_change);
                SetProp(PlayEndsFields.defender_leaderboard_change, bc.rival_leaderboard_change);
            }

            SetProp(PlayEndsFields.pve_energy_used, pveUse);
            SetProp(PlayEndsFields.pvp_energy_used, pvpUse);
            SetProp(PlayEndsFields.map_name, bc.levelName);
            SetProp(PlayStartsFields.mission_number, bc.levelNumber);
            SetProp(PlayEndsFields.is_revenge, false);
            SetProp(PlayEndsFields.is_pvp, bc.battleType == BattleType.ARENA);

            //level try count
            SetProp(PlayEndsFields.mission_attempt_count,
                statistics.GetProgressValue("TRIES_CHAPTER" + bc.levelName, 0));

            // Elapsed UTC time since bc.startTime as a double; a battle started 90 seconds ago
            // gives about 90000.
            SetProp(PlayEndsFields.length_ms, (System.DateTime.UtcNow - bc.startTime).TotalMilliseconds);
            SetProp(PlayEndsFields.pause_time_ms, 0);
            SetProp(PlayEndsFields.end_type, "won");
            SetProp(PlayEndsFields.min_frame_rate, bc.MinFps);
            SetProp(PlayEndsFields.avg_frame_rate, bc.AvgFps);
            
            var foundGold = 0;
            var resources = new List<PlayEndsResources>();
            try
            {
                // Prizes are read only when a second argument was passed; otherwise the currency
                // and resource keys are never added.
                if (list.GetLength(0) > 1)
                {
                    var rewards = (GachaPrizesModel[]) list[1];
                    foreach (GachaPrizesModel reward in rewards)
                    {
                        // Prizes whose json is exactly gold add up as soft currency; gold 50, gold
                        // 25 and one other prize give 75 and one resource entry.
                        if (reward.json == "gold")
                        {
                            foundGold += reward.value;
                        }
                        else
                        {
                            resources.Add(new PlayEndsResources(reward.json, reward.value));
                        }
                    }

                    SetProp(PlayEndsFields.hard_currency_change, 0);
                    SetProp(PlayEndsFields.soft_currency_change, foundGold);

                    // An empty resource list yields null instead of the JSON text of an empty
                    // array.
                    SetProp(PlayEndsFields.resources_change,
                        resources.Count == 0 ? null : JsonConvert.SerializeObject(resources.ToArray()));
                }
            }
            catch
            {
            }
            // This is set outside the try, so the loadout is still recorded when reading the
            // prizes throws.
            SetProp(PlayEndsFields.player_loadout, JsonConvert.SerializeObject(bc.realCharacters.ToArray()));
            return props;
        }
    }
}
