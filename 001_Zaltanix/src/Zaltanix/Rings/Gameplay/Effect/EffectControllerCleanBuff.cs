/*
 * Produces one cleanse result per living target, carrying how many effects to remove and whether
 * the removal roll succeeded. Two count-and-chance pairs are parsed at construction: a default
 * pair from Parameters and Probability and, when BuffParameters exists, an alternate pair from
 * BuffParameters and BuffProbability. Execute resets to the default pair, lets an owner-side buff
 * condition switch to the alternate pair once, and then lets a target-side condition choose the
 * pair again for each target before rolling. The chosen pair lives in instance fields shared by
 * Execute and the two condition helpers, so the helpers must run after the reset in Execute.
 */
using System.Collections.Generic;
using Zaltanix.Rings.Battle;
using Zaltanix.Rings.Config;
using Zaltanix.Rings.Gameplay.Buff;
using Zaltanix.Rings.Gameplay.Skill;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.RPG.Stats;
using UnityEngine;
using Zenject;

namespace Zaltanix.Rings.Gameplay.Effect
{
    public class EffectControllerCleanBuff : EffectController
    {
        /// <summary>
        /// Default count, used when no condition switches to the alternate pair.
        /// </summary>
        private int noBuffParameters;
        /// <summary>
        /// Alternate count; stays 0 when the model has no BuffParameters.
        /// </summary>
        private int buffparameters;

        /// <summary>
        /// Count written into each result; it is reset on every Execute and overwritten by the
        /// condition helpers.
        /// </summary>
        private float debuffNumberToClean;

        /// <summary>
        /// Default chance as a percent, e.g. 0.5 becomes 50.
        /// </summary>
        private float noBuffProb;
        /// <summary>
        /// Alternate chance as a percent; 0 if the model has no BuffParameters.
        /// </summary>
        private float buffProb;

        /// <summary>
        /// Chance used for the next roll; it changes along with debuffNumberToClean through the
        /// same switches.
        /// </summary>
        private float probability;

        public EffectControllerCleanBuff(EffectModel _model, int _skillLevel, StatModifierFactory _statFactory) : base(_model, _skillLevel, _statFactory)
        {
            int index = Mathf.Clamp(level, 0, model.Parameters.Length - 1);
            string param = model.Parameters[index];
            // Parsed as an int here but reparsed as a float in Execute; an unparsable string gives
            // 0.
            int.TryParse(param, out noBuffParameters);
            debuffNumberToClean = noBuffParameters;

            index = Mathf.Clamp(level, 0, model.Probability.Length - 1);
            noBuffProb = (float)model.Probability[index] * 100f;
            probability = noBuffProb;

            // Alternate values are read only when BuffParameters is set, and BuffProbability is
            // then indexed with its own clamp.
            if (model.BuffParameters != null)
            {
                index = Mathf.Clamp(level, 0, model.BuffParameters.Length - 1);
                param = model.BuffParameters[index];
                int.TryParse(param, out buffparameters);
                index = Mathf.Clamp(level, 0, model.BuffProbability.Length - 1);
                buffProb = (float)model.BuffProbability[index] * 100f;
            }
        }

        public override List<SkillResultTarget> Execute(BattleManager battleManager, RingsBattleCharacterController effectOwner, EffectTarget skillEffectTarget, RingsSkillModel skillModel = null)
        {
            Debug.Log("#Effect# <color=yellow>-------- " + effectOwner.ID + "  EXECUTES EFFECT CLEAN BUFFS</color>");
            this.battleManager = battleManager;

            int index = Mathf.Clamp(level, 0, model.Parameters.Length - 1);
            // Reparsing the count and resetting the probability at the start of each call clears
            // any alternate pair left by the previous call's condition checks.
            float.TryParse(model.Parameters[index], out debuffNumberToClean);
            probability = noBuffProb;

            if (model.BuffCondition != BUFF_CONDITION.NONE)
            {
                // Checked once for the whole call. Owner-side cases that fail leave the default
                // pair in place, and for target-side or unknown conditions the default branch
                // writes the default pair again.
                SetBuffConditionOwner(effectOwner);
            }

            List<RingsBattleCharacterController> targets = new List<RingsBattleCharacterController>();
            targets = GetListOfTargets(skillEffectTarget, effectOwner.ID, battleManager, effectOwner.Owner.team.teamId);
            CleanDeadCharacters(ref targets);

            List<SkillResultTarget> results = new List<SkillResultTarget>();

            foreach (RingsBattleCharacterController target in targets)
            {
                if (model.BuffCondition != BUFF_CONDITION.NONE)
                {
                    // Runs per target. For target-side conditions it always writes one pair or the
                    // other, so one target's outcome never carries into the next. For owner-side
                    // conditions this switch does nothing, and the owner's choice holds for all
                    // targets.
                    SetBuffConditionTarget(target);
                }

                // Rolls with whichever chance the conditions left, e.g. 50 for a default pair read
                // from 0.5.
                SkillResultSuccess success = GetRandomResultSuccess(probability);

                if (Debug.isDebugBuild)
                {
                    var config = ProjectContext.Instance.Container.Resolve<RingsGameConfig>();
                    if (config.BuffAlwaysSucceed)
                    {
                        // Debug builds with BuffAlwaysSucceed force success regardless of the
                        // roll.
                        success = SkillResultSuccess.SUCCESS;
                    }
                }
                // The count is the result's value, marked permanent with zero duration and applied
                // once.
                SkillResultTarget result = new SkillResultTarget(model.EffectType, target, debuffNumberToClean, false, SkillResultPermanent.PERMANENT, 0, 0, 0, 0, success, SkillResultIsCritical.REGULAR, SkillResultApplyMode.ONCE, null);

                results.Add(result);
            }

            // Queued once per call after all targets, however many rolls succeeded.
            EnqueueOnFinishSkillIfExists(effectOwner, model.SkillWhenFinish, skillEffectTarget, 100f);

            return results;
        }

        /// <summary>
        /// Owner-side conditions switch to the alternate pair only when met; otherwise they leave
        /// the fields as Execute reset them.
        /// </summary>
        private void SetBuffConditionOwner(RingsBattleCharacterController effectOwner)
        {
            switch (model.BuffCondition)
            {
                case BUFF_CONDITION.DONT_HAVE_ANY:
                    if (!effectOwner.HasAnyBuff())
                    {
                        debuffNumberToClean = buffparameters;
                        probability = buffProb;
                    }
                    break;
                case BUFF_CONDITION.HAVE_ANY:
                    if (effectOwner.HasAnyBuff())
                    {
                        debuffNumberToClean = buffparameters;
                        probability = buffProb;
                    }
                    break;
                case BUFF_CONDITION.DONT_HAVE:
                    if (!effectOwner.HasBuff(model.BuffEffectType))
                    {
                        debuffNumberToClean = buffparameters;
                        probability = buffProb;
                    }
                    break;
                case BUFF_CONDITION.HAVE:
                    if (effectOwner.HasBuff(model.BuffEffectType))
                    {
                        debuffNumberToClean = buffparameters;
                        probability = buffProb;
                    }
                    break;
                default:
                    debuffNumberToClean = noBuffParameters;
                    probability = noBuffProb;
                    break;
            }
        }
        /// <summary>
        /// Target-side conditions pick the alternate pair when met and the default pair otherwise;
        /// other conditions fall to default and change nothing.
        /// </summary>
        private void SetBuffConditionTarget(RingsBattleCharacterController _target)
        {
            switch (model.BuffCondition)
            {
                case BUFF_CONDITION.TARGET_DONT_HAVE_ANY:
                    if (!_target.HasAnyBuff())
                    {
                        debuffNumberToClean = buffparameters;
                        probability = buffProb;
                    }
                    else
                    {
                        debuffNumberToClean = noBuffParameters;
                        probability = noBuffProb;
                    }
                    break;
                case BUFF_CONDITION.TARGET_HAVE_ANY:
                    if (_target.HasAnyBuff())
                    {
                        debuffNumberToClean = buffparameters;
                        probability = buffProb;
                    }
                    else
                    {
                        debuffNumberToClean = noBuffParameters;
                        probability = noBuffProb;
                    }
                    break;
                case BUFF_CONDITION.TARGET_DONT_HAVE:
                    if (!_target.HasBuff(model.BuffEffectType))
                    {
                        debuffNumberToClean = buffparameters;
                        probability = buffProb;
                    }
                    else
                    {
                        debuffNumberToClean = noBuffParameters;
                        probability = noBuffProb;
                    }
                    break;
                case BUFF_CONDITION.TARGET_HAVE:
                    if (_target.HasBuff(model.BuffEffectType))
                    {
                        debuffNumberToClean = buffparameters;
                        probability = buffProb;
                    }
                    else
                    {
                        debuffNumberToClean = noBuffParameters;
                        probability = noBuffProb;
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
