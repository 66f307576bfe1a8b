/*
 * Provides the eighteen-key template for battle-end events, all null. PlayEndsCollector starts
 * from this dictionary and overwrites the entries it knows, so a key it never sets, such as
 * mastery_number, stays null in its result.
 */
using System.Collections.Generic;
namespace Zaltanix.Kongregate.Analitics
{
    /// <summary>
    ///     Class holding fields for specified event
    /// </summary>
    internal class PlayEnds : PropsHolder
    {
        public PlayEnds()
        {
        }

        public Dictionary<string, object> GetProps()
        {
            // Currency changes, resources and player loadout are not listed here; the collector
            // adds those keys through SetProp only when it sets them.
            var dictionary = new Dictionary<string, object>
            {
                {PlayEndsFields.play_id.ToString(), null},
                {PlayEndsFields.mode.ToString(), null},
                {PlayEndsFields.defender_id.ToString(), null},
                {PlayEndsFields.pve_energy_used.ToString(), null},
                {PlayEndsFields.pvp_energy_used.ToString(), null},
                {PlayEndsFields.map_name.ToString(), null},
                {PlayEndsFields.mission_number.ToString(), null},
                {PlayEndsFields.mastery_number.ToString(), null},
                {PlayEndsFields.mission_attempt_count.ToString(), null},
                {PlayEndsFields.is_revenge.ToString(), null},
                {PlayEndsFields.is_pvp.ToString(), null},
                {PlayEndsFields.length_ms.ToString(), null},
                {PlayEndsFields.pause_time_ms.ToString(), null},
                {PlayEndsFields.end_type.ToString(), null},
                {PlayEndsFields.min_frame_rate.ToString(), null},
                {PlayEndsFields.avg_frame_rate.ToString(), null},
                {PlayEndsFields.leaderboard_change.ToString(), null},
                {PlayEndsFields.defender_leaderboard_change.ToString(), null}
            };
            return dictionary;
        }
    }
}
