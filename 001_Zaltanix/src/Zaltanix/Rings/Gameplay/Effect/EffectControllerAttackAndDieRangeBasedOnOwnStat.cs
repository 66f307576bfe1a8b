/*
 * Deals stat-scaled damage to an effect's targets and queues a follow-up skill on the attacker for
 * each target the hit is judged to kill. The constructor picks the level's parameter string and
 * parses it into a condition stat plus a range of damage multipliers. At hit time, the attacker's
 * current-to-base ratio on the condition stat places the multiplier between the range's minimum
 * and maximum. Execute and CalculateHitPowerToTarget both build hit power from that interpolated
 * multiplier.
 */
using System.Collections.Generic;
using Zaltanix.Lang;
using Zaltanix.Rings.Battle;
using Zaltanix.Rings.Gameplay.Buff;
using Zaltanix.Rings.Gameplay.Skill;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Rings.RPG;
using Zaltanix.RPG.Stats;
using UnityEngine;

namespace Zaltanix.Rings.Gameplay.Effect
{
    public class EffectControllerAttackAndDieRangeBasedOnOwnStat : EffectController
    {
        /// <summary>
        /// Stat of the effect owner whose current-to-base ratio drives the multiplier.
        /// </summary>
        StatType conditionStat;
        /// <summary>
        /// Only INVERSE changes the math in GetCurrentParameters; CURRENT and BASE both use the
        /// plain ratio.
        /// </summary>
        ConfigGameplay.STATVALUETYPE conditionStatValue;
        /// <summary>
        /// Parsed once in the constructor and reused for every execution, including the
        /// onDeathSkill queued per kill.
        /// </summary>
        AttackAndDieRangeParams firstRangeParameters;

        public EffectControllerAttackAndDieRangeBasedOnOwnStat(EffectModel _model, int _skillLevel, StatModifierFactory _statFactory) : base(_model, _skillLevel, _statFactory)
        {
            // Levels beyond the configured entries reuse the last parameter string.
            int index = Mathf.Clamp(level, 0, model.Parameters.Length - 1);
            string param = model.Parameters[index];
            SetParameters(param);
        }

        private AttackAndDieParams GetCurrentParameters(RingsBattleCharacterController _target)
        {
            float value = _target.GetStatValue(conditionStat);
            float baseValue = _target.GetStatBaseValue(conditionStat);
            float result = 0f;

            //CurrentValue/baseValue
            result = value / baseValue;

            if (conditionStatValue == ConfigGameplay.STATVALUETYPE.INVERSE)
            {
                // Example: value 25 over base 100 gives 0.25, inverted to 0.75.
                result = 1f - result;
            }
            // Linear interpolation; with min 1 and max 3, a ratio of 0.75 gives 1 + 2 × 0.75 =
            // 2.5.
            float interpolatedMultiplier = firstRangeParameters.multiplierMin + ((firstRangeParameters.multiplierMax - firstRangeParameters.multiplierMin) * result);

            // The last two arguments are always zero and empty here.
            AttackAndDieParams returnedParameters = new AttackAndDieParams(firstRangeParameters.probability, firstRangeParameters.stat, interpolatedMultiplier,
                firstRangeParameters.onDeathSkill, firstRangeParameters.baseStatValue, 0.0f, string.Empty);

            return returnedParameters;
        }

        private void SetParameters(string rawParam)
        {
            // Expected layout is "condition&range"; the part after '&' goes to
            // ParseRangeParameters.
            string[] _params = rawParam.Split('&');
            string conditionStatParams = _params[0];
            string rangeStatParams = _params[1];
            firstRangeParameters = ParseRangeParameters(rangeStatParams);

            conditionStatValue = ConfigGameplay.STATVALUETYPE.CURRENT;
            // A "BASE_" or "INVERSE_" prefix sets the mode, and the text after the first
            // underscore is taken as the stat name.
            if (conditionStatParams.ToUpper().Contains("BASE"))
            {
                conditionStatValue = ConfigGameplay.STATVALUETYPE.BASE;
                conditionStatParams = conditionStatParams.Split('_')[1];
            }
            else if (conditionStatParams.ToUpper().Contains("INVERSE"))
            {
                conditionStatValue = ConfigGameplay.STATVALUETYPE.INVERSE;
                conditionStatParams = conditionStatParams.Split('_')[1];
            }
            conditionStat = EnumBaseType.Parse<StatType, RingsStatType>(conditionStatParams);
        }

        protected AttackAndDieRangeParams ParseRangeParameters(string rawParam)
        {
            // The range part is "stat%min=max%onDeathSkill", where the stat can carry the same
            // BASE_/INVERSE_ prefix.
            string[] _params = rawParam.Split('%');
            int index = Mathf.Clamp(level, 0, model.Probability.Length - 1);
            // The level's probability entry is scaled by 100 before being stored.
            float prob = (float)model.Probability[index] * 100f;
            StatType stat = StatType.NONE;
            float minMultiplier = 0f;
            float maxMultiplier = 0f;
            string onDeathSkill = string.Empty;
            ConfigGameplay.STATVALUETYPE baseStat = ConfigGameplay.STATVALUETYPE.CURRENT;
            // If a segment is missing, the error is logged and fields parsed before the failure
            // keep their values; the rest stay at the defaults above.
            try
            {
                string statParameter = _params[0];
                if (statParameter.ToUpper().Contains("BASE"))
                {
                    baseStat = ConfigGameplay.STATVALUETYPE.BASE;
                    statParameter = statParameter.Split('_')[1];
                }
                else if (statParameter.ToUpper().Contains("INVERSE"))
                {
                    baseStat = ConfigGameplay.STATVALUETYPE.INVERSE;
                    statParameter = statParameter.Split('_')[1];
                }
                stat = EnumBaseType.Parse<StatType, RingsStatType>(statParameter);

                string[] mult = _params[1].Split('=');
                // A number that does not parse leaves that multiplier at 0.
                float.TryParse(mult[0], out minMultiplier);
                float.TryParse(mult[1], out maxMultiplier);
                onDeathSkill = _params[2];
            }
            catch (System.Exception)
            {
                Debug.LogError("--ERROR PARSING PARAMETERS FOR EFFECT " + model.Id);
            }

            AttackAndDieRangeParams returnedParam = new AttackAndDieRangeParams(prob, stat, minMultiplier, maxMultiplier, onDeathSkill, baseStat);
            return returnedParam;
        }

        public override List<SkillResultTarget> Execute(BattleManager battleManager, RingsBattleCharacterController effectOwner, EffectTarget skillEffectTarget, RingsSkillModel skillModel = null)
        {
            this.battleManager = battleManager;
            List<SkillResultTarget> results = new List<SkillResultTarget>();

            Debug.Log("#Effect# <color=yellow>-------- " + effectOwner.view.name + "  EXECUTES EFFECT ATTACK AND DIE</color>");
            List<RingsBattleCharacterController> targets = GetListOfTargets(skillEffectTarget, effectOwner.ID, battleManager, effectOwner.Owner.team.teamId);
            CleanDeadCharacters(ref targets);

            int amountKilled = 0;

            foreach (var target in targets)
            {
                // Parameters come from the attacker's own stat, not the target's, and are
                // recomputed for every target.
                AttackAndDieParams parameters = GetCurrentParameters(effectOwner);

                ConfigGameplay.HitPower hitPower = ConfigGameplay.CalculateHitPower(effectOwner, target, parameters.stat, parameters.multiplier, parameters.baseStatValue);
                // The computed power is doubled before it is used as damage and kill check.
                hitPower.power += hitPower.power;

                StatModifier damagedModifier = statFactory.CreateSubModifier(StatType.HP, "hp", hitPower.power, false, EStatValueType.FLAT);
                // The kill is only predicted here from the doubled power; nothing is applied yet.
                if (ConfigGameplay.AttackKillsEnemy(hitPower.power, 0, effectOwner.GetElementType(), target))
                {
                    amountKilled++;
                }

                var critical = hitPower.critical ? SkillResultIsCritical.CRITICAL : SkillResultIsCritical.REGULAR;

                // Each target gets its own success roll against the parsed probability.
                var successResult = GetRandomResultSuccess(parameters.probability);

                // Duration is clamped by level the same way as the parameters.
                var result = new SkillResultTarget(model.EffectType, target, hitPower.power, false, SkillResultPermanent.NOT_PERMANENT, model.Duration[Mathf.Clamp(level, 0, model.Duration.Length - 1)], 0, 0, 0, successResult, critical, SkillResultApplyMode.ONCE, null);

                results.Add(result);
            }

            // Queues the on-death skill once per predicted kill, each time targeting the owner
            // alone.
            for (int i = 0; i < amountKilled; i++)
            {
                EffectTarget selfTarget = new EffectTarget(effectOwner, new List<RingsBattleCharacterController> { effectOwner }, 0);
                EnqueueOnFinishSkillIfExists(effectOwner, firstRangeParameters.onDeathSkill, selfTarget);
            }

            // The model's finish skill runs once after all targets, with probability 100.
            EnqueueOnFinishSkillIfExists(effectOwner, model.SkillWhenFinish, skillEffectTarget, 100f);
            return results;
        }

        /// <summary>
        /// Gives the power before the doubling done in Execute, using the same attacker-based
        /// multiplier.
        /// </summary>
        public virtual float CalculateHitPowerToTarget(RingsBattleCharacterController attacker, RingsBattleCharacterController target)
        {
            AttackAndDieParams parameters = GetCurrentParameters(attacker);
            ConfigGameplay.HitPower hitPowerData = ConfigGameplay.CalculateHitPower(attacker, target, parameters.stat, parameters.multiplier, parameters.baseStatValue);

            return hitPowerData.power;
        }
    }
}
