/*
 * Plain data for one battle level: chapter, area, group, level, mode flags and the player's
 * character ids.
 */
using System.Collections.Generic;

namespace Zaltanix.Rings.Battle
{
	public class BattleLevelConfig
	{
		public string chapterId;
		public string levelAreaId;
		public int levelGroup;
		public int level;
		public bool isBoss;
		public bool isAR;
        public bool isTower;
		public List<string> playerCharacterIds;
	}
}
