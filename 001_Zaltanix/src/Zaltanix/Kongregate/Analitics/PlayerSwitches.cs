/*
 * Returns a new two-entry dictionary for player-switch events, holding the previous local and
 * server player ids, keyed by ToString on the PlayerSwitchesFields members and null until a caller
 * sets them.
 */
using System.Collections.Generic;
namespace Zaltanix.Kongregate.Analitics
{
    /// <summary>
    ///     Class holding fields for specified event
    /// </summary>
    internal class PlayerSwitches : PropsHolder
    {
        public PlayerSwitches()
        {
        }

        public Dictionary<string, object> GetProps()
        {
            var dictionary = new Dictionary<string, object>
            {
                {PlayerSwitchesFields.old_player_id.ToString(), null},
                {PlayerSwitchesFields.old_server_player_id.ToString(), null}
            };
            return dictionary;
        }
    }
}
