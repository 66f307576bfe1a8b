/*
 * Runs a chain of attack entries parsed from one level-indexed parameter string, each entry with
 * its own percent chance. Execute walks the entries in order, rolls once per entry and stops the
 * chain at the first failed roll. ExecuteEffect applies one entry: it computes hit power against
 * each living target, counts predicted kills, queues the entry's on-death skill once per kill and
 * queues the model's finish skill. CalculateHitPowerToTarget gives a roll-free sum over all
 * entries. Execute stores the battle manager on the instance, and ExecuteEffect then uses it for
 * target lookup.
 */
using System.Collections.Generic;
using Zaltanix.Rings.Battle;
using Zaltanix.Rings.Config;
using Zaltanix.Rings.Gameplay.Skill;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.RPG.Stats;
using UnityEngine;
using Zenject;

namespace Zaltanix.Rings.Gameplay.Effect
{
    public class EffectControllerAttackAndDieMultiple : EffectController
    {
        /// <summary>
        /// Entries in string order; index i here pairs with index i of probabillityList.
        /// </summary>
        List<AttackAndDieParams> paramList = new List<AttackAndDieParams>();
        /// <summary>
        /// Whole-number percent chances, one per entry.
        /// </summary>
        List<int> probabillityList = new List<int>();

        public EffectControllerAttackAndDieMultiple(EffectModel _model, int _skillLevel, StatModifierFactory _statFactory) : base(_model, _skillLevel, _statFactory)
        {
            // Clamping lets levels past the last configured string reuse it, and negative levels
            // use the first.
            int index = Mathf.Clamp(level, 0, model.Parameters.Length - 1);
            string param = model.Parameters[index];
            // Entries are separated by '@' and each is written as 'chance#params'; for example
            // '60#A@30#B' yields chances 60 and 30, with A and B parsed by ParseParameters.
            string[] paramSplit = param.Split('@');
            for (int i = 0; i < paramSplit.Length; i++)
            {
                string[] _param = paramSplit[i].Split('#');
                int prob;
                // An unparsable chance leaves prob at 0, so that entry passes only on a roll of
                // exactly 0.
                int.TryParse(_param[0], out prob);
                probabillityList.Add(prob);
                paramList.Add(ParseParameters(_param[1]));
            }
        }

        public override List<SkillResultTarget> Execute(BattleManager battleManager, RingsBattleCharacterController effectOwner, EffectTarget skillEffectTarget, RingsSkillModel skillModel = null)
        {
            this.battleManager = battleManager;
            List<SkillResultTarget> results = new List<SkillResultTarget>();

            // Once the debug override clears it, it stays false, so every remaining entry runs
            // without a roll.
            bool onlyOnce = true;

            for (int i = 0; i < paramList.Count; i++)
            {
                if (Debug.isDebugBuild)
                {
                    var config = ProjectContext.Instance.Container.Resolve<RingsGameConfig>();
                    if (config.BuffAlwaysSucceed)
                    {
                        onlyOnce = false;
                    }
                }
                // Random.Range with int bounds returns 0 to 100 inclusive, so a chance of 60
                // passes on rolls 0..60, which is 61 of 101 outcomes. A failed roll ends the whole
                // chain, so later entries run only if all earlier ones passed.
                if (onlyOnce && probabillityList[i] < UnityEngine.Random.Range(0, 101)) //the probability is independent from if there are some enemies affected
                {
                    break;
                }
                // Each applied entry also queues the finish skill inside ExecuteEffect, so two
                // passing entries queue it twice.
                results.AddRange(ExecuteEffect(effectOwner, skillEffectTarget, paramList[i]));
            }
            return results;
        }

        public List<SkillResultTarget> ExecuteEffect(RingsBattleCharacterController effectOwner, EffectTarget skillEffectTarget, AttackAndDieParams parameters)
        {
            var results = new List<SkillResultTarget>();
            Debug.Log("#Effect# <color=yellow>-------- " + effectOwner.view.name + "  EXECUTES EFFECT ATTACK AND DIE</color>");
            // Relies on battleManager having been set by Execute beforehand.
            List<RingsBattleCharacterController> targets = GetListOfTargets(skillEffectTarget, effectOwner.ID, battleManager, effectOwner.Owner.team.teamId);
            CleanDeadCharacters(ref targets);

            int amountKilled = 0;

            foreach (var target in targets)
            {
                ConfigGameplay.HitPower hitPower = ConfigGameplay.CalculateHitPower(effectOwner, target, parameters.stat, parameters.multiplier, parameters.baseStatValue);
                // Doubles the computed power, e.g. 40 becomes 80; the doubled value is what the
                // kill check and the result carry.
                hitPower.power += hitPower.power;

                StatModifier damagedModifier = statFactory.CreateSubModifier(StatType.HP, "hp", hitPower.power, false, EStatValueType.FLAT);
                // Counts targets this power is judged to kill; the count only decides how many
                // on-death skills get queued below.
                if (ConfigGameplay.AttackKillsEnemy(hitPower.power, 0, effectOwner.GetElementType(), target))
                {
                    amountKilled++;
                }

                var critical = hitPower.critical ? SkillResultIsCritical.CRITICAL : SkillResultIsCritical.REGULAR;

                // This roll is separate from the chain roll in Execute; it uses the entry's own
                // probability field and decides the result's success flag.
                var successResult = GetRandomResultSuccess(parameters.probability);

                // The duration index is clamped like the parameter index, so short duration arrays
                // still work.
                var result = new SkillResultTarget(model.EffectType, target, hitPower.power, false, SkillResultPermanent.NOT_PERMANENT, model.Duration[Mathf.Clamp(level, 0, model.Duration.Length - 1)], 0, 0, 0, successResult, critical, SkillResultApplyMode.ONCE, null);
                results.Add(result);
            }
            // An empty string or any casing of 'none' means no on-death skill, so only the finish
            // skill is queued.
            if (parameters.onDeathSkill == string.Empty || parameters.onDeathSkill.ToUpper() == "NONE")
            {
                EnqueueOnFinishSkillIfExists(effectOwner, model.SkillWhenFinish, skillEffectTarget, 100f);
                return results;
            }
            for (int i = 0; i < amountKilled; i++)
            {
                // Each queued on-death skill targets the owner alone, once per killed target;
                // three kills queue it three times.
                EffectTarget target = new EffectTarget(effectOwner, new List<RingsBattleCharacterController>() { effectOwner }, 0.0f);
                effectOwner.EnqueueNonCharacterSkill(effectOwner, parameters.onDeathSkill, target);
            }

            EnqueueOnFinishSkillIfExists(effectOwner, model.SkillWhenFinish, skillEffectTarget, 100f);
            return results;
        }

        /// <summary>
        /// Sums undoubled power over every entry with no chance roll, e.g. entries giving 30 and 50
        /// return 80. Execute, by contrast, doubles the power and may stop early.
        /// </summary>
        public float CalculateHitPowerToTarget(RingsBattleCharacterController attacker, RingsBattleCharacterController target)
        {
            float hitPower = 0f;

            for (int i = 0; i < paramList.Count; i++)
            {
                AttackAndDieParams parameters = paramList[i];
                ConfigGameplay.HitPower hitPowerData = ConfigGameplay.CalculateHitPower(attacker, target, parameters.stat, parameters.multiplier, parameters.baseStatValue);
                hitPower += hitPowerData.power;
            }

            return hitPower;
        }
    }
}
