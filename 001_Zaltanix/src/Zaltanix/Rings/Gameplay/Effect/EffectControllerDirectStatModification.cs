/*
 * Adds a stat modifier to each live target equal to a multiple of that target's own base or
 * current stat value, using one of two parameter sets chosen by a buff condition. The constructor
 * parses the level's main parameters once, plus a second buff-parameter set when the model has
 * one. Execute first lets SetBuffConditionOwner pick a set from the owner's buffs, and
 * SetBuffConditionTarget can then switch it for each target. The chosen set lives in shared fields
 * that are switched through SetMainParameters, so the last condition check before a target's
 * calculation decides which set it uses. A condition buff missing on the owner cancels the whole
 * run.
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
    public class EffectControllerDirectStatModification : EffectController
    {
        /// <summary>
        /// Effect type the owner must carry for Execute to produce results; it is read from the
        /// fourth '%' field of the main parameters.
        /// </summary>
        EffectType conditionBuff;
        bool haveConditionBuff;
        /// <summary>
        /// Currently active set, either noBuffParameters or buffparameters.
        /// </summary>
        DirectStatParams parameters;
        DirectStatParams noBuffParameters;
        DirectStatParams buffparameters;
        /// <summary>
        /// Base-or-current flag of the active set, kept in step with parameters by
        /// SetMainParameters; the constructor also uses it while parsing.
        /// </summary>
        ConfigGameplay.STATVALUETYPE baseStatValue;
        ConfigGameplay.STATVALUETYPE noBuffBaseStatValue;
        ConfigGameplay.STATVALUETYPE buffBaseStatValue;
        float probability;
        /// <summary>
        /// True when the model defines buff parameters; without them the buff conditions are never
        /// evaluated.
        /// </summary>
        bool haveBuffParameters;

        public EffectControllerDirectStatModification(EffectModel _model, int _skillLevel, StatModifierFactory _statFactory) : base(_model, _skillLevel, _statFactory)
        {
            haveBuffParameters = false;
            haveConditionBuff = false;

            // The level is clamped separately into the parameter, buff-parameter and probability
            // arrays. For example, level 3 with two entries uses index 1.
            int actualLevel = Mathf.Clamp(level, 0, model.Parameters.Length - 1);
            string rawParam = model.Parameters[actualLevel];
            string[] param = rawParam.Split('%');

            string[] bparam = new string[0];
            if (model.BuffParameters != null)
            {
                haveBuffParameters = true;
                int actualBufLevel = Mathf.Clamp(level, 0, model.BuffParameters.Length - 1);
                string bRawParam = model.BuffParameters[actualBufLevel];
                bparam = bRawParam.Split('%');
            }

            int probabilityIndex = Mathf.Clamp(level, 0, model.Probability.Length - 1);
            probability = model.Probability[probabilityIndex] * 100;

            StatType stat = StatType.NONE;
            float multiplier = 0;
            baseStatValue = ConfigGameplay.STATVALUETYPE.CURRENT;
            
            try
            {
                string parsed = param[0];

                if (parsed.ToUpper().Contains("BASE"))
                {
                    baseStatValue = ConfigGameplay.STATVALUETYPE.BASE;
                    parsed = parsed.Split('_')[1]; //BASE_ATTACK  or BASE_SPEED  or BASE_MANA
                }

                stat = parsed.Parse<StatType, RingsStatType>();
                // TryParse leaves the multiplier at 0 when the second field is not a number, which
                // yields a zero modifier.
                float.TryParse(param[1], out multiplier);
                // A fourth field names the owner condition buff; with fewer fields no owner check
                // applies.
                if (param.Length >= 4)
                {
                    conditionBuff = param[3].ToEnum<EffectType>(EffectType.DAMAGE);
                    haveConditionBuff = true;
                }
                else
                {
                    haveConditionBuff = false;
                }

                noBuffBaseStatValue = baseStatValue;
                noBuffParameters = new DirectStatParams(stat, multiplier, conditionBuff, haveConditionBuff);
                // buffparameters is not set yet at this point, so SetMainParameters takes the
                // no-buff base flag.
                SetMainParameters(noBuffParameters);

                if (haveBuffParameters)
                {
                    parsed = bparam[0];
                    buffBaseStatValue = ConfigGameplay.STATVALUETYPE.CURRENT;
                    // When the buff set has no fourth field of its own, it inherits the main
                    // condition type but its flag is false.
                    EffectType buffConditionBuff = conditionBuff;
                    bool buffHaveConditionBuff;

                    if (parsed.ToUpper().Contains("BASE"))
                    {
                        buffBaseStatValue = ConfigGameplay.STATVALUETYPE.BASE;
                        parsed = parsed.Split('_')[1]; //BASE_ATTACK  or BASE_SPEED  or BASE_MANA
                    }

                    stat = parsed.Parse<StatType, RingsStatType>();
                    float.TryParse(bparam[1], out multiplier);
                    if (bparam.Length >= 4)
                    {
                        buffConditionBuff = bparam[3].ToEnum<EffectType>(EffectType.DAMAGE);
                        buffHaveConditionBuff = true;
                    }
                    else
                    {
                        buffHaveConditionBuff = false;
                    }

                    buffparameters = new DirectStatParams(stat, multiplier, buffConditionBuff, buffHaveConditionBuff);
                }
            }
            catch (System.Exception e)
            {
                // A parse error is logged and the constructor stops; fields assigned before the
                // failing step keep their values.
                Debug.LogError("--ERROR PARSING PARAMETERS FOR EFFECT " + model.Id);
                return;
            }

        }

        protected void SetMainParameters(DirectStatParams newParams)
        {
            parameters = newParams;
            // Comparing by reference, not by value, picks the base flag that belongs to the exact
            // set passed in.
            baseStatValue = object.ReferenceEquals(newParams, buffparameters) ? buffBaseStatValue : noBuffBaseStatValue;
        }

        public override List<SkillResultTarget> Execute(BattleManager battleManager, RingsBattleCharacterController effectOwner, EffectTarget skillEffectTarget, RingsSkillModel skillModel = null)
        {
            Debug.Log("#Effect# <color=yellow>-------- " + effectOwner.view.name + "  EXECUTES EFFECT DIRECT STAT MODIFICATION</color>");
            this.battleManager = battleManager;

            // Owner conditions are checked once per Execute, before any target, and this check
            // also resets the active set to the no-buff one.
            if (model.BuffCondition != BUFF_CONDITION.NONE && haveBuffParameters)
            {
                SetBuffConditionOwner(effectOwner);
            }

            List<RingsBattleCharacterController> targets = GetListOfTargets(skillEffectTarget, effectOwner.ID, battleManager, effectOwner.Owner.team.teamId);
            CleanDeadCharacters(ref targets);

            bool successHaveConditionBuff = true;
            List<SkillResultTarget> results = new List<SkillResultTarget>();

            // The condition buff is checked on the owner, not on the targets. If it is missing, no
            // target results are built, but the finish skill is still queued.
            if (haveConditionBuff && !effectOwner.HasBuff(conditionBuff))
            {
                successHaveConditionBuff = false;
            }

            if(successHaveConditionBuff) { 
                foreach (RingsBattleCharacterController target in targets)
                {
                    if (model.BuffCondition != BUFF_CONDITION.NONE && haveBuffParameters)
                    {
                        // For target-side conditions this overwrites the set for each target. For
                        // owner-side conditions the switch reaches its default branch and leaves
                        // the owner's choice in place.
                        SetBuffConditionTarget(target);
                    }

                    float preBaseValue = 0f;
                    if (baseStatValue == ConfigGameplay.STATVALUETYPE.BASE)
                    {
                        preBaseValue = target.GetStatBaseValue(parameters.stat);
                    }
                    else
                    {
                        preBaseValue = target.GetStatValue(parameters.stat);
                    }


                    // Example: BASE_ATTACK%0.2 on a target with base attack 500 gives 100. A
                    // negative multiplier gives a negative value to the add modifier.
                    preBaseValue *= parameters.multiplier;

                    StatModifier modifier;
                    modifier = modifier = statFactory.CreateAddModifier(parameters.stat, parameters.stat.ToString(), preBaseValue, false, EStatValueType.BASE);

                    SkillResultSuccess success = GetRandomResultSuccess(probability);
                    // The result carries the same amount as the modifier, together with the
                    // clamped duration.
                    SkillResultTarget inst = new SkillResultTarget(model.EffectType, target, preBaseValue, false, SkillResultPermanent.PERMANENT, model.Duration[Mathf.Clamp(level, 0, model.Duration.Length - 1)], 0, 0, 0, success, SkillResultIsCritical.REGULAR, SkillResultApplyMode.ONCE, modifier);
                    results.Add(inst);
                }
            }

            EnqueueOnFinishSkillIfExists(effectOwner, model.SkillWhenFinish, skillEffectTarget, 100f);

            return results;
        }

        /// <summary>
        /// Resets to the no-buff set, then switches to the buff set only when the owner meets the
        /// model's condition. Target-side conditions fall to the default branch and keep the
        /// no-buff set.
        /// </summary>
        private void SetBuffConditionOwner(RingsBattleCharacterController effectOwner)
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
        /// Chooses the set again for each target, so a target that fails the condition never
        /// inherits the previous target's set. Owner-side conditions reach the default branch and
        /// change nothing.
        /// </summary>
        private void SetBuffConditionTarget(RingsBattleCharacterController _target)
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
                default:
                    break;
            }
        }
    }
}
