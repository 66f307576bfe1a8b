/*
 * Abstract base for battle effects: it holds the effect model, the skill level and a stat modifier
 * factory, and each subclass implements Execute. Targets come by one of two routes. When the model
 * has search parameters, one best alive character is picked by a search type and a stat. Otherwise
 * the effect target type chooses between the characters the skill already selected and a battle
 * manager lookup. Shared helpers strip dead characters, roll success on a 0 to 100 scale, enqueue
 * follow-up skills on that roll and parse '%'-separated effect parameters.
 */
using Zaltanix.Rings.Battle;
using Zaltanix.Rings.Gameplay.Skill;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.RPG.Stats;
using System.Collections.Generic;
using UnityEngine;

namespace Zaltanix.Rings.Gameplay.Effect{
    public abstract class EffectController{
        /// <summary>
        /// GetTargets reads this field because it takes no manager argument, and the constructor
        /// does not assign it, so it has to be set before that route runs.
        /// </summary>
        protected BattleManager battleManager;
        protected EffectModel model;
        protected int level;
        protected StatModifierFactory statFactory;
        
        public abstract List<SkillResultTarget> Execute(BattleManager battleManager, RingsBattleCharacterController effectOwner, EffectTarget effectTarget, RingsSkillModel skillModel = null);

        public EffectController(EffectModel _model, int _skillLevel, StatModifierFactory _statFactory){
            this.model = _model;
            this.level = _skillLevel;
            statFactory = _statFactory;
        }

        public EffectModel GetModel(){
            return model;
        }

        private bool HasSearchParameters()
        {
            // An empty string, or NONE in any letter case, means no search. Any other value is
            // read as a dash-separated type and stat by SearchSpecificTarget.
            if (model.SearchParameters == string.Empty || model.SearchParameters.ToUpper() == "NONE")
                return false;
            return true;
        }

        protected List<RingsBattleCharacterController> GetListOfTargets(EffectTarget skillEffectTarget, string effectOwnerId, BattleManager battleManager, string teamId)
        {
            if (HasSearchParameters()) return SearchSpecificTarget(battleManager, skillEffectTarget, effectOwnerId, teamId);
            return GetTargets(skillEffectTarget, effectOwnerId);
        }

        protected List<RingsBattleCharacterController> SearchSpecificTarget(BattleManager battleManager, EffectTarget skillEffectTarget, string effectOwnerId, string teamId)
        {
            // The first field names the search type and the second names the stat, and any further
            // fields are ignored. A missing second field or an unknown name throws here.
            string[] param = model.SearchParameters.Split('-');
            ConfigGameplay.CHARACTER_SEARCH_TYPE charType = (ConfigGameplay.CHARACTER_SEARCH_TYPE)System.Enum.Parse(typeof(ConfigGameplay.CHARACTER_SEARCH_TYPE), param[0]);
            Zaltanix.RPG.Stats.StatType stat = Zaltanix.Lang.EnumBaseType.Parse<Zaltanix.RPG.Stats.StatType, RPG.RingsStatType>(param[1]);
            bool teamAlly = false;
            // Only the four team target types set the ally flag given to
            // GetAliveCharactersForTeam; every other type passes false.
            if (model.EffectTargetType == EffectTargetType.TEAM_ALL || model.EffectTargetType == EffectTargetType.TEAM || model.EffectTargetType == EffectTargetType.TEAM_ELEMENT_ALL || model.EffectTargetType == EffectTargetType.TEAM_ELEMENT)
            {
                teamAlly = true;
            }
            List <RingsBattleCharacterController> allChars=battleManager.GetAliveCharactersForTeam(teamId,teamAlly,true);
            List<RingsBattleCharacterController> charList = new List<RingsBattleCharacterController>();
            // The result holds at most one character, and it is empty when FindCharacter returns
            // null.
            RingsBattleCharacterController bestChar=battleManager.FindCharacter(allChars, stat, charType);
            if (bestChar != null)
                charList.Add(bestChar);

            return charList;
        }

        /// <summary>
        /// Get Give a list of heroes defined by the type 
        /// If a skill is selected set the target of the skill as the target of the effect
        /// otherwise get the target 
        /// </summary>
        /// <param name="skillEffectTarget"></param>
        /// <param name="effectOwnerId"></param>
        /// <returns></returns>
        protected List<RingsBattleCharacterController> GetTargets(
            EffectTarget skillEffectTarget,
            string effectOwnerId,
            bool _forceSelectedSkill=false)
        {
            List<RingsBattleCharacterController> targets = new List<RingsBattleCharacterController>();
            bool isTargetBySkill =false;
            // For CUSTOM, ENEMY, TEAM, ENEMY_ELEMENT and TEAM_ELEMENT, the skill's own selection
            // is used only when it holds at least one character. An empty selection falls back to
            // the battle manager lookup.
            bool _isTargetAEnemy = IsTargetSetBySkill(model.EffectTargetType);
            if (_isTargetAEnemy && skillEffectTarget.GetCharacters().Count > 0)
            {
                    isTargetBySkill = true;
            }

            // Forcing skips the empty check, so the skill's selection is returned even when it has
            // no characters.
            if (_forceSelectedSkill)
                isTargetBySkill = true;

            if (isTargetBySkill)
            {
                targets = skillEffectTarget.GetCharacters();
            } else
            {
                // Every other target type, TEAM_ALL for example, is resolved from the owner's id,
                // the target type and the model's element.
                targets = battleManager.GetAllCharactersByTargetType(effectOwnerId, model.EffectTargetType, model.ElementType);
            }

            return targets;
        }

        private bool IsTargetSetBySkill(EffectTargetType targetType)
        {
            if (targetType == EffectTargetType.CUSTOM ||
                    targetType == EffectTargetType.ENEMY ||
                    targetType == EffectTargetType.TEAM ||
                    targetType == EffectTargetType.ENEMY_ELEMENT ||
                    targetType == EffectTargetType.TEAM_ELEMENT
                )
                return true;
            return false;
        }

        protected void CleanDeadCharacters(ref List<RingsBattleCharacterController> characters) {
            // Indices are gathered first and then removed from the highest down, so each removal
            // leaves the lower pending indices valid. For example, dead characters at 1 and 3 are
            // removed as 3, then 1. The list is changed in place.
            List<int> charsToRemove = new List<int>();
            for (int i = 0; i < characters.Count; i++)
            {
                if(characters[i].IsDead())
                    charsToRemove.Add(i);
            }
            for (int i = charsToRemove.Count - 1; i >= 0; i--)
                characters.RemoveAt(charsToRemove[i]);
        }

        protected SkillResultSuccess GetRandomResultSuccess(float probability)
        {
            SkillResultSuccess result;
            // probability is a percentage. Unity's float Random.Range includes both ends, so 100
            // always succeeds, 25 succeeds about one roll in four, and 0 succeeds only on an exact
            // 0 roll.
            if (Random.Range(0f, 100f) <= probability)
                result = SkillResultSuccess.SUCCESS;
            else
                result = SkillResultSuccess.FAILED;

            return result;
        }


        protected bool EnqueueOnFinishSkillIfExists(RingsBattleCharacterController effectOwner, string onDeathSkill, EffectTarget effectTarget, float _prob= 100){
            // A null, empty or NONE skill id returns false before any roll. With the default
            // chance of 100, any other id is always enqueued.
            if (onDeathSkill == null || onDeathSkill == string.Empty || onDeathSkill.ToUpper()== "NONE")
                return false;
            if (GetRandomResultSuccess(_prob) == SkillResultSuccess.SUCCESS)
            {
                effectOwner.EnqueueNonCharacterSkill(effectOwner, onDeathSkill, effectTarget);
                return true;
            }
            return false;
        }

        protected bool EnqueueSkillIfExists(RingsBattleCharacterController effectOwner, RingsSkillModel skillModel, EffectTarget effectTarget, float _prob=100f)
        {
            if (skillModel == null)
            {
                return false;
            }
            if (GetRandomResultSuccess(_prob)==SkillResultSuccess.SUCCESS)
            {
                effectOwner.EnqueueCharacterSkill(effectOwner, skillModel, effectTarget);
                return true;
            }
            return false;
        }

        protected virtual AttackAndDieParams ParseParameters(string rawParam)
        {
            // The expected layout is stat%value%math, optionally followed by
            // %bonusEnergy%onDeathSkill.
            string[] param = rawParam.Split('%');
            // parseo valores desde string 
            int index = Mathf.Clamp(level, 0, model.Probability.Length - 1);
            // Stored fractions are scaled to the 0 to 100 range that GetRandomResultSuccess
            // expects, so 0.35 becomes 35.
            float prob = model.Probability[index] * 100;
            StatType stat = StatType.NONE;
            float value = 0;
            string math = string.Empty;
            float bonusEnergy = 0;
            string _onDeathSkill=string.Empty;
            ConfigGameplay.STATVALUETYPE _statValueType = ConfigGameplay.STATVALUETYPE.CURRENT;
            try
            {
                string statString = param[0];
                // A stat field containing BASE (checked first) or INVERSE selects that value type
                // and keeps the text after the first underscore, so "BASE_ATK" gives ATK. Without
                // a marker, CURRENT is kept.
                if (statString.ToUpper().Contains("BASE"))
                {

                    _statValueType = ConfigGameplay.STATVALUETYPE.BASE;
                    statString = statString.Split('_')[1];
                    
                }
                else if(statString.ToUpper().Contains("INVERSE"))
                {
                    _statValueType = ConfigGameplay.STATVALUETYPE.INVERSE;
                    statString = statString.Split('_')[1];
                }
                stat =Zaltanix.Lang.EnumBaseType.Parse<Zaltanix.RPG.Stats.StatType,Rings.RPG.RingsStatType>(statString);
                // A value that is not a number leaves value at 0 without throwing.
                float.TryParse(param[1], out value);
                math = param[2];
                // With exactly four fields, reading the fifth throws into the catch. The bonus
                // energy already parsed is kept and the on-death skill stays empty.
                if (param.Length > 3)
                {
                    float.TryParse(param[3], out bonusEnergy);
                    _onDeathSkill = param[4];
                }
            }
            catch (System.Exception)
            {
                Debug.LogError("--ERROR PARSING PARAMETERS FOR EFFECT " + model.Id);
            }


            return new AttackAndDieParams(prob, stat, value, math, _statValueType, bonusEnergy, _onDeathSkill);
        }
    }
}
