/*
 * Resolves one hit of a bouncing attack chain, where each hit lands on a single character and may
 * enqueue the next skill to strike again. The chain state lives in battleManager.bounceInfo, which
 * is shared across effect instances. A start hit creates that state and calls StartBounce, while
 * later hits read lastBounceTarget to pick a different random target and then call DoBounce.
 * Execute chooses the target, and TargetRoutine computes the doubled hit power, reduces it for
 * non-start hits, records one result and decides whether to enqueue the next skill. The parameter
 * set switches between a plain set and a buff set depending on owner or target buffs.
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

namespace Zaltanix.Rings.Gameplay.Effect
{
    public class EffectControllerAttackAndDieBounce : EffectController
    {
        /// <summary>
        /// Active set used by the hit; the buff-condition methods reassign it before each hit, so
        /// it holds whichever set was chosen last.
        /// </summary>
        AttackAndDieParams parameters;
        AttackAndDieParams ownParameters;
        AttackAndDieParams noBuffParameters;
        AttackAndDieParams buffparameters;

        /// <summary>
        /// maxBounces and dmgDiscountPercent come from the second '&amp;' segment, written as
        /// "bounces%discount"; a value that fails to parse stays 0.
        /// </summary>
        int maxBounces;
        float dmgDiscountPercent;
        /// <summary>
        /// True when this instance opens a chain: it resets the shared bounce info and deals
        /// undiscounted damage.
        /// </summary>
        bool isStartHit;
        /// <summary>
        /// Target of the current hit; null when no other target is left, which ends the chain.
        /// </summary>
        RingsBattleCharacterController lastChar;

        public EffectControllerAttackAndDieBounce(EffectModel _model, int _skillLevel, StatModifierFactory _statFactory, bool _isStartHit = false) : base(_model, _skillLevel, _statFactory)
        {
            isStartHit = _isStartHit;
            int paramLevel = Mathf.Clamp(level, 0, model.Parameters.Length - 1);
            string rawParam = model.Parameters[paramLevel];
            // Expects at least two '&' segments: the attack parameters first, then the bounce
            // settings.
            string[] rawParameters = rawParam.Split('&');
            string firstRawParam = rawParameters[0];
            string bounceRawParam = rawParameters[1];
            ParseBounceParams(bounceRawParam);
            // Starts on the plain set; buffparameters stays unset when the model has no buff
            // parameters.
            parameters = noBuffParameters = ParseParameters(firstRawParam);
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

        void ParseBounceParams(string _rawData)
        {
            string[] parameters = _rawData.Split('%');
            // A missing '%' segment throws on the index and is only logged, leaving maxBounces or
            // dmgDiscountPercent at 0.
            try
            {
                int.TryParse(parameters[0], out maxBounces);
                float.TryParse(parameters[1], out dmgDiscountPercent);
            }
            catch (Exception)
            {
                Debug.LogError("--ERROR PARSING PARAMETERS FOR EFFECT BOUNCE " + model.Id);
            }
        }

        void SetBuffConditionOwner(RingsBattleCharacterController effectOwner)
        {
            // Resets to the plain set first so a set left from an earlier Execute does not carry
            // over; target-based conditions fall to default here and are resolved per hit by
            // SetBuffConditionTarget.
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

        void SetBuffConditionTarget(RingsBattleCharacterController _target)
        {
            // Owner-based conditions have no case here, so the set picked by SetBuffConditionOwner
            // is kept.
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

        RingsBattleCharacterController GetRndTargetWithout(List<RingsBattleCharacterController> _list, RingsBattleCharacterController _lastTarget)
        {
            List<RingsBattleCharacterController> aliveList = new List<RingsBattleCharacterController>();
            foreach (var item in _list)
            {
                // Compares by ID, so only the previous target is excluded; with targets A, B, C
                // and last target B, the pick is A or C.
                if (item.ID != _lastTarget.ID)
                {
                    aliveList.Add(item);
                }
            }
            if (aliveList.Count == 0)
            {
                return null;
            }

            // The int overload of Range excludes the upper bound, so the index stays inside the
            // list.
            int randomID = UnityEngine.Random.Range(0, aliveList.Count);
            var result = aliveList[randomID];
            return result;
        }

        public override List<SkillResultTarget> Execute(BattleManager battleManager, RingsBattleCharacterController effectOwner, EffectTarget skillEffectTarget, RingsSkillModel skillModel = null)
        {
            this.battleManager = battleManager;
            List<SkillResultTarget> targetResults = new List<SkillResultTarget>();
            if (model.BuffCondition != BUFF_CONDITION.NONE)
            {
                SetBuffConditionOwner(effectOwner);
            }
            Debug.Log("#Effect# <color=yellow>-------- " + effectOwner.view.name + "  EXECUTES EFFECT ATTACK AND DIE</color>");
            List<RingsBattleCharacterController> targetCharacters = GetListOfTargets(skillEffectTarget, effectOwner.ID, battleManager, effectOwner.Owner.team.teamId);

            CleanDeadCharacters(ref targetCharacters);

            // Only a start hit replaces the shared BounceInfo; later hits rely on the one an
            // earlier start hit created.
            if (isStartHit)
            {
                battleManager.bounceInfo = new BounceInfo();
            }
            if (battleManager.bounceInfo.lastBounceTarget == null)
            {
                // The first hit goes to the first character of the effect target as given, not to
                // the list cleaned of dead characters.
                lastChar = skillEffectTarget.GetCharacters()[0];
            }
            else
            {
                lastChar = GetRndTargetWithout(targetCharacters, battleManager.bounceInfo.lastBounceTarget);
            }

            // Storing lastChar lets the next chained hit avoid it; clearing it makes a later
            // Execute pick the first effect target again.
            bool onNextSkillOnFinish = TargetRoutine(ref targetCharacters, ref targetResults, effectOwner, skillEffectTarget);
            if (onNextSkillOnFinish)
            {
                battleManager.bounceInfo.lastBounceTarget = lastChar;
            }
            else
            {
                battleManager.bounceInfo.lastBounceTarget = null;
            }            
            return targetResults;
        }

        float GetPercentProgress(float _dmg)
        {
            if (isStartHit)
            {
                return _dmg;
            }
            // dmgDiscountPercent acts as a fraction per step. Example: discount 0.1, maxBounces 3
            // and currentBounces 1 give 0.1 × 3 = 0.3, so 200 damage becomes 140; with
            // currentBounces 3 it is 0.1 × 1 = 0.1, and 200 becomes 180.
            float discount = dmgDiscountPercent * (maxBounces + 1 - battleManager.bounceInfo.currentBounces);
            float percentCut = _dmg * discount;
            return _dmg - percentCut;
        }

        //  Devuelve si hubo on finish o no
        bool TargetRoutine(ref List<RingsBattleCharacterController> targetCharacters, ref List<SkillResultTarget> targetResults, RingsBattleCharacterController effectOwner, EffectTarget skillEffectTarget)
        {
            // Starts true; if CanBounce returns false this value is returned unchanged, so Execute
            // still records lastChar as the last bounce target.
            bool onFinishSkillEnqueued = true;
            int deaths = 0;
            if (lastChar == null)
            {
                onFinishSkillEnqueued = false;
                return onFinishSkillEnqueued;
            }

            CleanDeadCharacters(ref targetCharacters);
            if (model.BuffCondition != BUFF_CONDITION.NONE)
            {
                SetBuffConditionTarget(lastChar);
            }
            var hitPower = ConfigGameplay.CalculateHitPower(effectOwner, lastChar, parameters.stat, parameters.multiplier, parameters.baseStatValue);
            // The computed power is doubled before both the kill check and the recorded result.
            hitPower.power += hitPower.power;

            StatModifier hitModifier = statFactory.CreateSubModifier(StatType.HP, "hp", hitPower.power, false);

            // The kill check uses the doubled power before the bounce discount; a kill enqueues
            // onDeathSkill with the owner as its only target.
            if (ConfigGameplay.AttackKillsEnemy(hitPower.power, 0, effectOwner.GetElementType(), lastChar))
            {
                deaths++;
                EnqueueOnFinishSkillIfExists(effectOwner, parameters.onDeathSkill, new EffectTarget(effectOwner, new List<RingsBattleCharacterController> { effectOwner }, 0));
            }

            var isCritical = hitPower.critical ? SkillResultIsCritical.CRITICAL : SkillResultIsCritical.NORMAL;
            var resultSuccess = GetRandomResultSuccess(parameters.probability);

            if (isStartHit)
            {
                // StartBounce runs before GetPercentProgress, although a start hit gets its damage
                // back undiscounted anyway.
                battleManager.bounceInfo.StartBounce(maxBounces);
            }
            float dmgProgress = GetPercentProgress(hitPower.power);
            SkillResultTarget skillResultTarget = new SkillResultTarget(model.EffectType, lastChar, dmgProgress, false, SkillResultPermanent.NOT_PERMANENT, model.Duration[Mathf.Clamp(level, 0, model.Duration.Length - 1)], 0, 0, 0, resultSuccess, isCritical, SkillResultApplyMode.ONCE);

            targetResults.Add(skillResultTarget);
            if (battleManager.bounceInfo.CanBounce())
            {
                if (parameters.nextSkill != String.Empty && parameters.nextSkill.ToUpper() != "NONE")
                {
                    // probNextSkill is scaled by 100, so a value of 0.5 is passed as 50; the
                    // returned flag says whether the next skill was enqueued.
                    onFinishSkillEnqueued = EnqueueOnFinishSkillIfExists(effectOwner, parameters.nextSkill, skillEffectTarget, parameters.probNextSkill * 100);
                    if (!isStartHit)
                    {
                        // Only follow-up hits advance the counter; the start hit has already set
                        // it through StartBounce.
                        battleManager.bounceInfo.DoBounce();
                    }
                }
                else
                {
                    onFinishSkillEnqueued = false;
                }
            }

            return onFinishSkillEnqueued;
        }

        /// <summary>
        /// Uses the active parameter set as the last buff selection left it, with no doubling or
        /// bounce discount, so the value can differ from the damage Execute records.
        /// </summary>
        public virtual float CalculateHitPowerToTarget(RingsBattleCharacterController attacker, RingsBattleCharacterController target)
        {
            return ConfigGameplay.CalculateHitPower(attacker, target, parameters.stat, parameters.multiplier, parameters.baseStatValue).power;
        }
    }
}
