/*
 * Resolves an attack effect. Execute picks the live targets, computes a doubled hit power for each
 * one, records one result per target and counts the hits that would kill. It then queues follow-up
 * skills. The parameter set comes from the model's buff condition: owner conditions are checked
 * once before the target loop, and target conditions are checked once per target inside it. Both
 * checks write the shared parameters field, and CalculateHitPowerToTarget reads that same field,
 * so it reflects whatever the latest Execute selected.
 */
using Zaltanix.Core.Game.Utils;
using Zaltanix.Rings.Battle;
using Zaltanix.Rings.Gameplay.Skill;
using Zaltanix.Rings.RingsCharacter;
using System;
using System.Collections.Generic;
using UnityEngine;
using Zaltanix.RPG.Stats;
using Zaltanix.Rings.Gameplay.Buff;
using Zaltanix.Lang;

namespace Zaltanix.Rings.Gameplay.Effect
{
    public class EffectControllerAttackAndDie : EffectController
    {
        /// <summary>
        /// Parameter set currently in use. It starts as noBuffParameters and is overwritten by the
        /// buff-condition checks during Execute.
        /// </summary>
        AttackAndDieParams parameters;
        AttackAndDieParams noBuffParameters;
        /// <summary>
        /// Parsed only when the model has BuffParameters; otherwise it stays unassigned.
        /// </summary>
        AttackAndDieParams buffparameters;

        public EffectControllerAttackAndDie(EffectModel _model, int _skillLevel, StatModifierFactory _statFactory)
            : base(_model, _skillLevel, _statFactory)
        {
            // Clamps the skill level into the array, so a level past the last entry reuses the
            // last one; for example, level 5 with 3 entries reads index 2.
            int paramLevel = Mathf.Clamp(level, 0, model.Parameters.Length - 1);
            string rawParam = model.Parameters[paramLevel];
            parameters = noBuffParameters = ParseParameters(rawParam);
            if (model.BuffParameters != null)
            {
                int buffParamLevel = Mathf.Clamp(level, 0, model.BuffParameters.Length - 1);
                string rawBuffParam = model.BuffParameters[buffParamLevel];
                buffparameters = ParseParameters(rawBuffParam);
            }
        }

        protected void SetMainParameters(AttackAndDieParams newParams)
        {
            parameters = newParams;
        }

        /// <summary>
        /// Resets to the plain set first, so a failed check never keeps the buff set from an
        /// earlier Execute. Target-only conditions fall to the default branch here and also end
        /// with the plain set.
        /// </summary>
        void SetBuffConditionOwner(RingsBattleCharacterController effectOwner)
        {
            SetMainParameters(noBuffParameters);
            switch (model.BuffCondition)
            {
                case BUFF_CONDITION.DONT_HAVE_ANY:
                    if (!effectOwner.HasAnyBuff())
                    {
                        SetMainParameters(buffparameters);
                    }
                    break;

                case BUFF_CONDITION.HAVE_ANY:
                    if (effectOwner.HasAnyBuff())
                    {
                        SetMainParameters(buffparameters);
                    }
                    break;

                case BUFF_CONDITION.DONT_HAVE:
                    if (!effectOwner.HasBuff(model.BuffEffectType))
                    {
                        SetMainParameters(buffparameters);
                    }
                    break;

                case BUFF_CONDITION.HAVE:
                    if (effectOwner.HasBuff(model.BuffEffectType))
                    {
                        SetMainParameters(buffparameters);
                    }
                    break;
                default:
                    SetMainParameters(noBuffParameters);
                    break;
            }
        }

        /// <summary>
        /// Handles only the TARGET_* conditions. For owner conditions no case matches, so the
        /// choice made by the owner check stays in place for every target.
        /// </summary>
        void SetBuffConditionTarget(RingsBattleCharacterController _target)
        {
            switch (model.BuffCondition)
            {
                case BUFF_CONDITION.TARGET_DONT_HAVE_ANY:
                    if (!_target.HasAnyBuff())
                    {
                        SetMainParameters(buffparameters);
                    }
                    else
                    {
                        SetMainParameters(noBuffParameters);
                    }
                    break;

                case BUFF_CONDITION.TARGET_HAVE_ANY:
                    if (_target.HasAnyBuff())
                    {
                        SetMainParameters(buffparameters);
                    }
                    else
                    {
                        SetMainParameters(noBuffParameters);
                    }
                    break;

                case BUFF_CONDITION.TARGET_DONT_HAVE:
                    if (!_target.HasBuff(model.BuffEffectType))
                    {
                        SetMainParameters(buffparameters);
                    }
                    else
                    {
                        SetMainParameters(noBuffParameters);
                    }
                    break;

                case BUFF_CONDITION.TARGET_HAVE:
                    if (_target.HasBuff(model.BuffEffectType))
                    {
                        SetMainParameters(buffparameters);
                    }
                    else
                    {
                        SetMainParameters(noBuffParameters);
                    }
                    break;
            }
        }

        public override List<SkillResultTarget> Execute(BattleManager battleManager, RingsBattleCharacterController effectOwner, EffectTarget skillEffectTarget, RingsSkillModel skillModel = null)
        {
            this.battleManager = battleManager;

            List<SkillResultTarget> targetResults = new List<SkillResultTarget>();
            // NONE skips both checks, so parameters stays at whatever was set last, which is
            // initially the plain set.
            if (model.BuffCondition != BUFF_CONDITION.NONE)
            {
                SetBuffConditionOwner(effectOwner);
            }

            Debug.Log("#Effect# <color=yellow>-------- " + effectOwner.view.name + "  EXECUTES EFFECT ATTACK AND DIE</color>");

            List<RingsBattleCharacterController> targetCharacters = GetListOfTargets(skillEffectTarget, effectOwner.ID, battleManager, effectOwner.Owner.team.teamId);

            // A forced selection replaces the normal target list. The flag is cleared on the skill
            // model passed in, so the forced selection applies to this execution only.
            if (skillModel != null && skillModel.forceSelectedTarget)
            {
                targetCharacters = GetTargets(skillEffectTarget, effectOwner.ID, skillModel.forceSelectedTarget);
                skillModel.forceSelectedTarget = false;
            }

            // Removes dead characters so they are neither hit nor counted as kills.
            CleanDeadCharacters(ref targetCharacters);

            int deaths = 0;

            foreach (RingsBattleCharacterController target in targetCharacters)
            {
                if (model.BuffCondition != BUFF_CONDITION.NONE)
                {
                    // Runs before the hit power is computed, so each target is hit with its own
                    // parameter set.
                    SetBuffConditionTarget(target);
                }

                var hitPower = ConfigGameplay.CalculateHitPower(effectOwner, target, parameters.stat, parameters.multiplier, parameters.baseStatValue);

                // Doubles the computed power, so 40 becomes 80. The doubled value is used for both
                // the kill check and the reported result.
                hitPower.power += hitPower.power;

                StatModifier hitModifier = statFactory.CreateSubModifier(StatType.HP, "hp", hitPower.power, false);

                // Counts each target the doubled power would kill; this count later decides how
                // many on-death skills are queued.
                if (ConfigGameplay.AttackKillsEnemy(hitPower.power, 0, effectOwner.GetElementType(), target))
                {
                    deaths++;
                }

                var isCritical = hitPower.critical ? SkillResultIsCritical.CRITICAL : SkillResultIsCritical.NORMAL;
                // Success is rolled separately for each target from the selected set's
                // probability.
                var resultSuccess = GetRandomResultSuccess(parameters.probability);

                // Duration is indexed with the same level clamp as the parameters.
                SkillResultTarget skillResultTarget = new SkillResultTarget(model.EffectType, target, hitPower.power, false, SkillResultPermanent.NOT_PERMANENT, model.Duration[Mathf.Clamp(level, 0, model.Duration.Length - 1)], 0, 0, 0, resultSuccess, isCritical, SkillResultApplyMode.ONCE);                
                targetResults.Add(skillResultTarget);
            }

            // When there is no on-death skill (empty, or "NONE" in any letter case), the optional
            // next skill is queued with probNextSkill scaled by 100, followed by the model's
            // finish skill at 100.
            if (parameters.onDeathSkill == String.Empty || parameters.onDeathSkill.ToUpper() == "NONE")
            {
                if (parameters.nextSkill != String.Empty && parameters.nextSkill.ToUpper() != "NONE")
                {
                    EnqueueOnFinishSkillIfExists(effectOwner, parameters.nextSkill, skillEffectTarget, parameters.probNextSkill * 100);
                }

                EnqueueOnFinishSkillIfExists(effectOwner, model.SkillWhenFinish, skillEffectTarget, 100);
                return targetResults;
            }

            // Otherwise one self-targeted on-death skill is queued per counted kill, so two lethal
            // hits queue it twice. The next skill is not queued on this path.
            for (int i = 0; i < deaths; i++)
            {
                EffectTarget selfTarget = new EffectTarget(effectOwner, new List<RingsBattleCharacterController> { effectOwner }, 0);
                effectOwner.EnqueueNonCharacterSkill(effectOwner, parameters.onDeathSkill, selfTarget);
            }

            EnqueueOnFinishSkillIfExists(effectOwner, model.SkillWhenFinish, skillEffectTarget, 100);
            return targetResults;
        }

        /// <summary>
        /// Returns the single, undoubled power, using whichever parameter set the last Execute left
        /// selected.
        /// </summary>
        public virtual float CalculateHitPowerToTarget(RingsBattleCharacterController attacker, RingsBattleCharacterController target)
        {
            return ConfigGameplay.CalculateHitPower(attacker, target, parameters.stat, parameters.multiplier, parameters.baseStatValue).power;
        }
    }
}
