/*
 * A plain data holder that pairs a team identifier with its list of battle character controllers.
 */
using System.Collections.Generic;
using Zaltanix.Rings.RingsCharacter;

namespace Zaltanix.Rings.Battle
{
    public class BattleCharactersTeam
    {
        public List<RingsBattleCharacterController> battleCharacters;
        public string teamId;
    }

}
