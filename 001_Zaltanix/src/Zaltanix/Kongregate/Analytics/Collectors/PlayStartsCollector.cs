/*
 * Builds battle-start properties from a BattleConfig passed as the first argument, filling the
 * PlayStarts template with battle id, mode, energy use, map, mission number and PvP flags.
 */
using System.Collections.Generic;
using Zaltanix.Kongregate.Analitics;
using Zaltanix.Rings.Battle;


namespace Zaltanix.Kongregate.Analytics.Collectors
{
    internal class PlayStartsCollector : PropCollector
    {
        public PlayStartsCollector()
        {
        }

        public override Dictionary<string, object> Collect(params object[] list)
        {
            props = new PlayStarts().GetProps();
            var bc = (BattleConfig) list[0];
            var mode = string.Empty;
            // Mode order is boss, then tower; after that, a level name containing TEMPLE gives
            // Temple, and any other name gives the battle type name. PlayEndsCollector uses the
            // same chain.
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
            var pvpUse = bc.battleType == BattleType.ARENA ? 1 : 0;
            SetProp(PlayStartsFields.play_id, bc.BattleID);
            SetProp(PlayStartsFields.mode, mode);
            // defender_id is set only for arena battles, so it stays null from the template
            // otherwise.
            if (bc.battleType == BattleType.ARENA)
            {
                SetProp(PlayStartsFields.defender_id, bc.rivaId);
            }

            SetProp(PlayStartsFields.pve_energy_used, pveUse);
            SetProp(PlayStartsFields.pvp_energy_used, pvpUse);
            SetProp(PlayStartsFields.map_name, bc.levelName);
            SetProp(PlayStartsFields.mission_number, bc.levelNumber);
            // is_revenge is always reported as false.
            SetProp(PlayStartsFields.is_revenge, false);
            SetProp(PlayStartsFields.is_pvp, bc.battleType == BattleType.ARENA);
            return props;
        }
    }
}
