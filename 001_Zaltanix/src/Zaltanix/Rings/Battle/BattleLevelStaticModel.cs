/*
 * Static description of one battle level: its scene id, the player's wave, the enemy waves, and an
 * arena rival id with that rival's characters. Both lists start empty, not null.
 */
using System.Collections.Generic;
using Zaltanix.Rings.RingsCharacter;

namespace Zaltanix.Rings.Battle
{
	public class BattleLevelStaticModel
	{
	    public int sceneId;
		public BattleWaveStaticModel playerWave;
		public List<BattleWaveStaticModel> battleWaves = new List<BattleWaveStaticModel>();

		private bool test = false;

		public string rivalId;
		public List<RingsCharacterModel> arenaRivals = new List<RingsCharacterModel>();
	}
}
