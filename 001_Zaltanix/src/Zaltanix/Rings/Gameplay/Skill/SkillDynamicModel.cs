/*
 * Holds a skill's id, effects, level and tier; LevelUp raises level and rebuilds tier, so level 2
 * becomes 3 with tier TIER-3.
 */
using System.Collections.Generic;
using Zaltanix.Rings.Gameplay.Effect;

namespace Zaltanix.Rings.Gameplay.Skill
{	
	public class SkillDynamicModel
	{
		public string id;
		public Dictionary<string, EffectModel> effects;
		public int level;
		public string tier;
		
		
		internal void LevelUp()
		{
			level++;
			tier = "TIER-"+level;
		}
	}
}
