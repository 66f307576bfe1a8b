/*
 * Plain data pairing a terrain section index with the enemy player.
 */
namespace Zaltanix.Rings.Battle
{
    public class BattleWave
    {
        public int terrainSection;
        public BattlePlayer enemyPlayer;
    }
}
