/*
 * Plain data: a player's team, whether it is local, and its id.
 */
namespace Zaltanix.Rings.Battle
{
    public class BattlePlayer
    {
        public BattleCharactersTeam team;
        public bool local;
        public string id;
    }
}
