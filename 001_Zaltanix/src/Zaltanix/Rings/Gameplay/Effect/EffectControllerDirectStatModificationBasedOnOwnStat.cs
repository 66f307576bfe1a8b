/*
 * Gives each live target a stat modifier sized by the effect owner's own stat times a multiplier,
 * so every target receives the same amount. Execute parses the level's parameter string on each
 * call and can require the owner to carry a condition buff. It builds one result per target and
 * then queues the finish skill.
 */
using Zaltanix.Lang;
using Zaltanix.Rings.Battle;
using Zaltanix.Rings.Config;
using Zaltanix.Rings.Gameplay.Buff;
using Zaltanix.Rings.Gameplay.Skill;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Rings.RPG;
using Zaltanix.RPG.Stats;
using System.Collections.Generic;
using UnityEngine;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using System;

namespace Zaltanix.Rings.Gameplay.Effect
{
    public class EffectControllerDirectStatModificationBasedOnOwnStat : EffectController
    {
        /// <summary>
        /// Condition type from the fourth field. It keeps its last parsed value between calls,
        /// while haveConditionBuff is reset at the start of each Execute.
        /// </summary>
        EffectType conditionBuff;
        bool haveConditionBuff;

        public EffectControllerDirectStatModificationBasedOnOwnStat(EffectModel _model, int _skillLevel, StatModifierFactory _statFactory) : base(_model, _skillLevel, _statFactory)
        {
        }

        public override List<SkillResultTarget> Execute(BattleManager battleManager, RingsBattleCharacterController effectOwner, EffectTarget skillEffectTarget, RingsSkillModel skillModel = null)
        {
            Debug.Log("#Effect# <color=yellow>-------- " + effectOwner.view.name + "  EXECUTES EFFECT DIRECT STAT MODIFICATION</color>");
            this.battleManager = battleManager;

            haveConditionBuff = false;

            // Parameters are parsed on every call rather than once in the constructor, and the
            // level is clamped into each array separately.
            int actualLevel = Mathf.Clamp(level, 0, model.Parameters.Length - 1);
            string rawParam = model.Parameters[actualLevel];
            string[] param = rawParam.Split('%');

            int probabilityIndex = Mathf.Clamp(level, 0, model.Probability.Length - 1);
            float probability = model.Probability[probabilityIndex] * 100;

            StatType stat = StatType.NONE;
            float multiplier = 0;
            ConfigGameplay.STATVALUETYPE baseStatValue = ConfigGameplay.STATVALUETYPE.CURRENT;

            List<SkillResultTarget> results = new List<SkillResultTarget>();

            try
            {
                string parsed = param[0];

                if (parsed.ToUpper().Contains("BASE"))
                {
                    baseStatValue = ConfigGameplay.STATVALUETYPE.BASE;
                    parsed = parsed.Split('_')[1]; //BASE_ATTACK  or BASE_SPEED  or BASE_MANA
                }

                stat = parsed.Parse<StatType, RingsStatType>();
                // A non-numeric second field leaves the multiplier at 0.
                float.TryParse(param[1], out multiplier);
                if (param.Length >= 4)
                {
                    conditionBuff = param[3].ToEnum<EffectType>(EffectType.DAMAGE);
                    haveConditionBuff = true;
                }
            }
            catch (System.Exception e)
            {
                Debug.LogError("--ERROR PARSING PARAMETERS FOR EFFECT " + model.Id);
                // A parse failure returns no results and skips the finish skill.
                return results;
            }



            List<RingsBattleCharacterController> targets = GetListOfTargets(skillEffectTarget, effectOwner.ID, battleManager, effectOwner.Owner.team.teamId);
            CleanDeadCharacters(ref targets);

            bool successHaveConditionBuff = true;
            // If the owner lacks the named condition buff, the loop is skipped, but the finish
            // skill is still queued.
            if (haveConditionBuff && !effectOwner.HasBuff(conditionBuff))
            {
                successHaveConditionBuff = false;
            }

            if(successHaveConditionBuff) { 

                foreach (RingsBattleCharacterController target in targets)
                {
                    float preBaseValue = 0f;
                    if (baseStatValue == ConfigGameplay.STATVALUETYPE.BASE)
                    {
                        // The value comes from the owner, not the target: an owner with attack 400
                        // and multiplier 0.1 gives each target 40.
                        preBaseValue = effectOwner.GetStatBaseValue(stat);
                    }
                    else
                    {
                        preBaseValue = effectOwner.GetStatValue(stat);
                    }


                    preBaseValue *= multiplier;

                    StatModifier modifier;
                    // The modifier targets the parsed stat and carries the owner-derived amount,
                    // the same for every target.
                    modifier = modifier = statFactory.CreateAddModifier(stat, stat.ToString(), preBaseValue, false, EStatValueType.BASE);

                    SkillResultSuccess success = GetRandomResultSuccess(probability);
                    SkillResultTarget inst = new SkillResultTarget(model.EffectType, target, preBaseValue, false, SkillResultPermanent.PERMANENT, model.Duration[Mathf.Clamp(level, 0, model.Duration.Length - 1)], 0, 0, 0, success, SkillResultIsCritical.REGULAR, SkillResultApplyMode.ONCE, modifier);
                    results.Add(inst);
                }

            }

            EnqueueOnFinishSkillIfExists(effectOwner, model.SkillWhenFinish, skillEffectTarget, 100f);

            return results;
        }
    }
}
