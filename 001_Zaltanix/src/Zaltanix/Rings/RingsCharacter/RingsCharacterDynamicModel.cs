/*
 * Adds skills, tower timing, XP helpers and tracked level subscriptions to the character dynamic
 * model. JSON deserialization fills the skills array, and its setter copies each entry into a
 * dictionary keyed by skill id for GetSkillByID.
 */
using zaltanix.core.model.character;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.Base.Warehouses;
using Zaltanix.Rings.Characters;
using Zaltanix.Rings.Gameplay.Skill;
using Zaltanix.Rings.Inventories;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UniRx;

namespace Zaltanix.Rings.RingsCharacter
{
	public class RingsCharacterDynamicModel : CharacterDynamicModel
	{
        private SkillDynamicModel[] _skills;

        [JsonProperty]
        public int TowerNextAvailableTime;

        #region rx unsuscribe
        private List<IDisposable> localSubscriptions = new List<IDisposable>() { };
        #endregion 

        [JsonIgnore]
        private Dictionary<string, SkillDynamicModel> Skills = new Dictionary<string, SkillDynamicModel>();

        /// <summary>
        /// A null array is ignored. When a skill id appears twice the later entry wins, and entries
        /// from an earlier array stay in the dictionary; any exception while filling it is only
        /// logged.
        /// </summary>
        [JsonProperty]
        private SkillDynamicModel[] skills
        {
            get
            {
                return _skills;
            }
            set
            {
                if (value == null)
                    return;
                       
                _skills = value;
                try
                {
                    foreach (SkillDynamicModel skill in value)
                    {
                        if (Skills.ContainsKey(skill.id))
                        {
                            Skills[skill.id] = skill;
                            continue;
                        }

                        Skills.Add(skill.id, skill);
                    }
                }
                catch (Exception E)
                {
                    UnityEngine.Debug.Log(E.ToString());
                }
            }
        }

        /// <summary>
        /// Returns null when no skill has this id.
        /// </summary>
        public SkillDynamicModel GetSkillByID(string id)
        {
            SkillDynamicModel skill = null;
            Skills.TryGetValue(id, out skill);
            return skill;
        }

        public int max_xp
        {
            get
            {
                return ConfigGameplay.GetMaxXPForLevel(level);
            }
        }

        /// <summary>
        /// XP as a percentage of the current level's cap: 50 of 200 gives 25.
        /// </summary>
        public float percent_xp
        {
            get
            {
                return (xp * 100) / (max_xp);
            }
        }

        #region observables methods to subscribe and unsuscribe 

        /// <summary>
        /// The subscription is kept in localSubscriptions as well as returned, so UnSubscribeLocal
        /// can drop it.
        /// </summary>
        public IDisposable SubscribeToLevel(System.Action<int> lambda)
        {
            var subs = rxLevel.Subscribe(lambda);
            localSubscriptions.Add(subs);
            return subs;
        }
        /// <summary>
        /// Disposes the subscription even when it was not tracked here.
        /// </summary>
        public void UnSubscribeLocal(IDisposable subscription)
        {
            if (localSubscriptions.Contains(subscription))
            {
                localSubscriptions.Remove(subscription);
            }
            subscription.Dispose();
        }

        #endregion

    }
}
