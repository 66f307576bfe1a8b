/*
 * Holds a skill's fixed definition as public fields; RingsSkillModel indexes per-level arrays such
 * as cooldown and level_up_tiers by the skill's level.
 */
namespace Zaltanix.Rings.Gameplay.Skill
{
	using zaltanix.corebase;

	public class SkillStaticModel
	{
		// JSON Properties
		public string id;
		public bool visible;
		public string visual_action_attacker;
		public string visual_action_receiver;
		public int[] cooldown;
		public string trigger;
		public float trigger_probability;
		public string[] effects;
		public string[] level_up_texts;
		public string[] level_up_tiers;
		public bool is_basic_attack;
		public string[] linked_skills;
	}
}
