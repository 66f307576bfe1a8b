/*
 * Keeps a unit's skills three ways: active skills by id, passive skills by id, and all skills in
 * their original order. Turn logic uses it to tick cooldowns, test for a usable active skill, and
 * pick one at random. A skill counts as usable when it is not passive and its Cooldown is 0.
 */
using System.Collections.Generic;
using Zaltanix.Rings.Gameplay.Skill;
using UnityEngine;
using System.Linq;

namespace Zaltanix.Rings.RPG.Skills
{
	public class SkillCollection {
        
        private Dictionary<string, RingsSkillModel> activeSkills = new Dictionary<string, RingsSkillModel>();
        private Dictionary<string, RingsSkillModel> passiveSkills = new Dictionary<string, RingsSkillModel>();
        private List<RingsSkillModel> allSkills = new List<RingsSkillModel>();
		/// <summary>
		/// Dictionary.Add throws on a duplicate Id within active or within passive skills.
		/// </summary>
		public SkillCollection(List<RingsSkillModel> skillsList)
		{
            foreach (var entry in skillsList)
            {
                if (entry.IsPassiveSkill)
                {
                    passiveSkills.Add(entry.Id,entry);
                }
                else
                {
                    activeSkills.Add(entry.Id,entry);
                }
                allSkills.Add(entry);
            }
		}

        /// <summary>
        /// Returns a new list on each call. The skill objects inside are shared, not copied.
        /// </summary>
        public List<RingsSkillModel> Skills
        {
            get
            {
                return allSkills.ToList();
            }
        }

        internal void DecreaseCoolDown()
        {
            foreach (RingsSkillModel entry in allSkills)
            {
                entry.DecreaseCooldownTurn();
            }
        }

        internal bool IsThereAnyActiveSkillAvailable()
        {
            for (int i = 0; i < allSkills.Count; i++)
            {
                if (!allSkills[i].IsPassiveSkill && allSkills[i].Cooldown == 0)
                {
                    return true;
                }
            }
            return false;
        }

        internal RingsSkillModel SelectRandomSkill ()
        {
            List<int> skillIndexList = new List<int>();
            for (int i = 0; i < allSkills.Count; i++)
			{
                // Collects the indices of active skills whose cooldown is 0.
                if (!allSkills[i].IsPassiveSkill && allSkills[i].Cooldown == 0)
                {
                    skillIndexList.Add(i);
                }
			}
            // Unity's integer Random.Range excludes the maximum, so any candidate can be drawn.
            // With zero candidates it returns 0.
            var skillIndex = Random.Range(0, skillIndexList.Count);
            if (skillIndexList.Count == 0)
            {
                // When no active skill is ready, this falls back to the first skill in the list,
                // whatever its kind.
                return allSkills[skillIndex];
            }
            return allSkills[skillIndexList[skillIndex]];
		}

        internal RingsSkillModel GetSkillById(string id)
        {
            RingsSkillModel result;
            // Only active skills are searched. A passive or unknown id leaves result null.
            activeSkills.TryGetValue(id, out result);
            return result;
        }

        internal List<RingsSkillModel> GetPassiveSkills()
        {
            return passiveSkills.Values.ToList();
        }
    }
}
