/*
 * Supplies the ten-key template for battle-start events, all null, in a new dictionary per call.
 * PlayStartsCollector fills every key except mastery_number, and it fills defender_id only for
 * arena battles.
 */
using System.Collections.Generic;
namespace Zaltanix.Kongregate.Analitics
{
    /// <summary>
    ///     Class holding fields for specified event
    /// </summary>
    internal class PlayStarts : PropsHolder
    {
        public PlayStarts()
        {
        }

        public Dictionary<string, object> GetProps()
        {
            // PlayEndsCollector keys some entries by PlayStartsFields members, so names shared
            // with PlayEndsFields must keep the same text to land on the same entries.
            var dictionary = new Dictionary<string, object>
            {
                {PlayStartsFields.play_id.ToString(), null},
                {PlayStartsFields.mode.ToString(), null},
                {PlayStartsFields.defender_id.ToString(), null},
                {PlayStartsFields.pve_energy_used.ToString(), null},
                {PlayStartsFields.pvp_energy_used.ToString(), null},
                {PlayStartsFields.map_name.ToString(), null},
                {PlayStartsFields.mission_number.ToString(), null},
                {PlayStartsFields.mastery_number.ToString(), null},
                {PlayStartsFields.is_revenge.ToString(), null},
                {PlayStartsFields.is_pvp.ToString(), null}
            };
            return dictionary;
        }
    }
}
