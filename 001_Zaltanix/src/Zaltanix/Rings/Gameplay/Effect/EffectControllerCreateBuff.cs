/*
 * Builds buff or debuff results for each living target, each with its own success roll, and for a
 * provoke effect adds a matching result on the owner. Execute chooses a value per effect type: a
 * number read from the first parameter string for crit, poison, ignite and health effects,
 * computed hit power for deferred damage, and 0 otherwise. GetConditionSuccess lets a target-side
 * buff condition replace the model's base chance with the conditional chance read at construction.
 * Duration and base chance come from level-clamped arrays, while the parameter string is always
 * taken from index 0.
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
    public class EffectControllerCreateBuff : EffectController
    {
        /// <summary>
        /// Percent chance used when a target meets the buff condition; stays 0 if the model has no
        /// BuffProbability.
        /// </summary>
        float probabilityIfCondition;
        /// <summary>
        /// Filled in Execute only for deferred damage and reused for every target of that call.
        /// </summary>
        AttackAndDieParams firstParameters;

        public EffectControllerCreateBuff(EffectModel _model, int _skillLevel, StatModifierFactory _statFactory) : base(_model, _skillLevel, _statFactory)
        {
            if (model.BuffProbability != null)
            {
                int index = Mathf.Clamp(level, 0, model.BuffProbability.Length - 1);
                float prob = model.BuffProbability[index];
                // Converts the fraction to a percent, e.g. 0.4 becomes 40.
                probabilityIfCondition = prob * 100f;
            }
        }

        public override List<SkillResultTarget> Execute(BattleManager battleManager, RingsBattleCharacterController effectOwner, EffectTarget skillEffectTarget, RingsSkillModel skillModel = null)
        {
            Debug.Log("#Effect# <color=yellow>-------- " + effectOwner.ID + "  EXECUTES EFFECT CREATE BUFF  " + model.EffectType + "</color>");

            this.battleManager = battleManager;
            List<SkillResultTarget> results = new List<SkillResultTarget>();

            int index = Mathf.Clamp(level, 0, model.Probability.Length - 1);
            float prob = (float)model.Probability[index] * 100f;
            index = Mathf.Clamp(level, 0, model.Duration.Length - 1);
            int duration = model.Duration[index];

            List<RingsBattleCharacterController> targets = GetListOfTargets(skillEffectTarget, effectOwner.ID, battleManager, effectOwner.Owner.team.teamId);
            CleanDeadCharacters(ref targets);

            int bufDuration = duration;
            float effectParameter = 0.0f;

            if (
                model.EffectType == EffectType.CRIT_BUFF
                || model.EffectType == EffectType.CRIT_DEBUFF
                || model.EffectType == EffectType.POISON_DEBUFF
                || model.EffectType == EffectType.IGNITE_DEBUFF
                || model.EffectType == EffectType.HEALTH_BUFF
            )
            {

                // Always reads index 0, not the level index; an unparsable string leaves 0.
                float.TryParse(model.Parameters[0], out effectParameter);

                if (model.EffectType == EffectType.CRIT_BUFF || model.EffectType == EffectType.CRIT_DEBUFF)
                {
                    // Crit values are scaled from fractions to percents, e.g. 0.15 becomes 15;
                    // poison, ignite and health values are used as written.
                    effectParameter *= 100f;
                }
            }
            else if (model.EffectType == EffectType.DEFERRED_DAMAGE_DEBUFF)
            {

                firstParameters = ParseParameters(model.Parameters[0]);
            }

            // Set when any target succeeds; only the provoke step below reads it.
            bool resultSuccess = false;

            foreach (RingsBattleCharacterController target in targets)
            {
                float probIfCondition = prob;
                // A met condition replaces the base chance outright, even if the conditional
                // chance is lower.
                if (GetConditionSuccess(target))
                {
                    probIfCondition = probabilityIfCondition;
                }

                SkillResultSuccess success = GetRandomResultSuccess(probIfCondition);

                if (Debug.isDebugBuild)
                {
                    var config = ProjectContext.Instance.Container.Resolve<RingsGameConfig>();
                    if (config.BuffAlwaysSucceed)
                    {
                        success = SkillResultSuccess.SUCCESS;
                    }
                }
                // Checked after the debug override, so a forced success also counts for the
                // provoke step.
                if (success == SkillResultSuccess.SUCCESS)
                {
                    resultSuccess = true;
                }

                if (model.EffectType == EffectType.DEFERRED_DAMAGE_DEBUFF)
                {
                    // Deferred damage stores undoubled hit power from the first parameter entry as
                    // the result value.
                    ConfigGameplay.HitPower hitPower = ConfigGameplay.CalculateHitPower(effectOwner, target, firstParameters.stat, firstParameters.multiplier, firstParameters.baseStatValue);
                    SkillResultTarget result = new SkillResultTarget(model.EffectType, target, hitPower.power, false, SkillResultPermanent.PERMANENT, bufDuration, 0, 0, 0, success, SkillResultIsCritical.REGULAR, SkillResultApplyMode.ONCE, null);

                    results.Add(result);
                }
                else
                {
                    // These are the same five types that read effectParameter, and they are
                    // flagged as percentages; every other type carries value 0 with the flag off.
                    bool effectIsPercentage =
                        model.EffectType == EffectType.CRIT_BUFF
                            || model.EffectType == EffectType.CRIT_DEBUFF
                            || model.EffectType == EffectType.POISON_DEBUFF
                            || model.EffectType == EffectType.HEALTH_BUFF
                            || model.EffectType == EffectType.IGNITE_DEBUFF;

                    SkillResultTarget result = new SkillResultTarget(model.EffectType, target, effectParameter, effectIsPercentage, SkillResultPermanent.PERMANENT, bufDuration, 0, 0, 0, success, SkillResultIsCritical.REGULAR, SkillResultApplyMode.ONCE, null);

                    results.Add(result);
                }
            }

            // Provoke adds a result on the owner only after the target loop, so that result comes
            // last in the list.
            if (model.EffectType == EffectType.PROVOKED)
            {
                AddProvokerBuff(effectOwner, results, resultSuccess, bufDuration);
            }

            EnqueueOnFinishSkillIfExists(effectOwner, model.SkillWhenFinish, skillEffectTarget, 100f);

            return results;
        }

        /// <summary>
        /// Skips the owner result when no target succeeded or the result list is empty; the added
        /// result is always a success with the same duration.
        /// </summary>
        private void AddProvokerBuff(RingsBattleCharacterController effectOwner, List<SkillResultTarget> resultTargets, bool resultSuccess, int duration)
        {
            if (!resultSuccess)
            {
                return;
            }

            if (resultTargets.Count == 0)
            {
                return;
            }

            SkillResultTarget result = new SkillResultTarget(EffectType.PROVOKER, effectOwner, 0.0f, false, SkillResultPermanent.PERMANENT, duration, 0, 0, 0, SkillResultSuccess.SUCCESS, SkillResultIsCritical.REGULAR, SkillResultApplyMode.ONCE, null);
            resultTargets.Add(result);
        }

        /// <summary>
        /// Only target-side conditions can return true. NONE and owner-side conditions fall to
        /// default, so those targets keep the base chance.
        /// </summary>
        private bool GetConditionSuccess(RingsBattleCharacterController _target)
        {
            switch (model.BuffCondition)
            {
                case BUFF_CONDITION.TARGET_DONT_HAVE_ANY:
                    if (!_target.HasAnyBuff()) return true;
                    return false;
                case BUFF_CONDITION.TARGET_HAVE_ANY:
                    if (_target.HasAnyBuff()) return true;
                    return false;
                case BUFF_CONDITION.TARGET_DONT_HAVE:
                    if (!_target.HasBuff(model.BuffEffectType)) return true;
                    return false;
                case BUFF_CONDITION.TARGET_HAVE:
                    if (_target.HasBuff(model.BuffEffectType)) return true;
                    return false;
                default:
                    return false;
            }
        }
    }
    /// <summary>
    /// Holds a list of effect types; the constructor stores the list reference it is given.
    /// </summary>
    public class RandomBuffsParameters
    {
        public List<EffectType> buffs;

        public RandomBuffsParameters(List<EffectType> _buffs)
        {
            buffs = _buffs;
        }
    }
}
