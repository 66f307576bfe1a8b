/*
 * Builds a list of buff or debuff results in which each live target gets one effect type drawn at
 * random from a list set in the model's first parameter string. Execute clamps the skill level
 * into the probability and duration arrays and parses the candidate list with
 * ParseRandomParameters. For each target it then rolls success and draws a type with
 * GetRandomBuff. A drawn deferred-damage type gets its value from a hit-power calculation, any
 * other type carries a flat number, and a finish skill is queued after the loop.
 */
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zaltanix.Lang;
using Zaltanix.Rings.Battle;
using Zaltanix.Rings.Config;
using Zaltanix.Rings.Gameplay.Buff;
using Zaltanix.Rings.Gameplay.Skill;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Rings.RPG;
using Zaltanix.RPG.Stats;
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Zaltanix.Rings.Gameplay.Effect
{
    public class EffectControllerCreateRandomBuff : EffectController
    {
        /// <summary>
        /// Stat, multiplier and base-or-current flag passed to the hit-power calculation when the
        /// drawn type is deferred damage.
        /// </summary>
        private AttackAndDieParams firstParameters;
        /// <summary>
        /// Candidate list, rebuilt from the model on every Execute call.
        /// </summary>
        private RandomBuffsParameters randomParameters;

        public EffectControllerCreateRandomBuff(EffectModel _model, int _skillLevel, StatModifierFactory _statFactory) : base (_model, _skillLevel, _statFactory) { }

        public override List<SkillResultTarget> Execute(BattleManager battleManager, RingsBattleCharacterController effectOwner, EffectTarget skillEffectTarget, RingsSkillModel skillModel = null)
        {

            Debug.Log("#Effect# <color=yellow>-------- " + effectOwner.ID + "  EXECUTES EFFECT CREATE BUFF  " + model.EffectType + "</color>");

            this.battleManager = battleManager;
            List<SkillResultTarget> returnResult = new List<SkillResultTarget>();
            // The level is clamped into the array: level 4 with three probabilities uses index 2,
            // and a negative level uses index 0. The stored fraction is then scaled by 100, so 0.3
            // becomes 30.
            int probabilityIndex = Math.Min(Math.Max(level, 0), model.Probability.Length - 1);
            float probability = model.Probability[probabilityIndex] * 100;

            int durationIndex = Math.Min(Math.Max(level, 0), model.Duration.Length - 1);
            int duration = model.Duration[durationIndex];

            List<RingsBattleCharacterController> characterTargets = GetListOfTargets(skillEffectTarget, effectOwner.ID, battleManager, effectOwner.Owner.team.teamId);
            CleanDeadCharacters(ref characterTargets);

            int skillDuration = duration;

            // The candidate list always comes from the first parameter entry, whatever the skill
            // level.
            randomParameters = ParseRandomParameters(model.Parameters[0]);

            float param = 0f;
            // The first parameter is read as a number only when the model's own type is poison,
            // ignite or health; for every other type the value stays 0.
            if (model.EffectType == EffectType.POISON_DEBUFF || model.EffectType == EffectType.IGNITE_DEBUFF || model.EffectType == EffectType.HEALTH_BUFF)
            {
                float.TryParse(model.Parameters[0], out param);
            }

            foreach (RingsBattleCharacterController ch in characterTargets)
            {
                // Success and the drawn type are rolled separately for each target, so two targets
                // can end up with different effect types.
                SkillResultSuccess success = GetRandomResultSuccess(probability);
                EffectType randomBuff = GetRandomBuff(randomParameters.buffs);

                // In debug builds a config flag can force every roll to succeed; the config is
                // resolved from the project container once per target.
                if (Debug.isDebugBuild)
                {
                    RingsGameConfig config = ProjectContext.Instance.Container.Resolve<RingsGameConfig>();
                    if (config.BuffAlwaysSucceed)
                    {
                        success = SkillResultSuccess.SUCCESS;
                    }
                }

                // Deferred damage stores the computed hit power as its value; every other drawn
                // type stores the flat param value.
                if (randomBuff == EffectType.DEFERRED_DAMAGE_DEBUFF)
                {
                    ConfigGameplay.HitPower damage = ConfigGameplay.CalculateHitPower(effectOwner, ch, firstParameters.stat, firstParameters.multiplier, firstParameters.baseStatValue);
                    SkillResultTarget inst = new SkillResultTarget(randomBuff, ch, damage.power, false, SkillResultPermanent.PERMANENT, skillDuration, 0, 0, 0, success, SkillResultIsCritical.REGULAR, SkillResultApplyMode.ONCE, null);
                    returnResult.Add(inst);
                }
                else
                {
                    SkillResultTarget inst = new SkillResultTarget(randomBuff, ch, param, false, SkillResultPermanent.PERMANENT, skillDuration, 0, 0, 0, success, SkillResultIsCritical.REGULAR, SkillResultApplyMode.ONCE, null);
                    returnResult.Add(inst);
                }
            }
            // Runs once after all targets are processed, even when the target list was empty.
            EnqueueOnFinishSkillIfExists(effectOwner, model.SkillWhenFinish, skillEffectTarget, 100f);
            return returnResult;
        }

        /// <summary>
        /// Splits the raw string on '%' and converts each piece to an effect type, passing DAMAGE
        /// as the ToEnum fallback. Provoked, poison, ignite and health types are dropped from the
        /// candidates, so three names with POISON_DEBUFF in the middle yield two candidates. If a
        /// conversion throws, the error is logged and the types added before the failure are kept.
        /// </summary>
        private RandomBuffsParameters ParseRandomParameters(string rawParam)
        {
            string[] param = rawParam.Split('%');
            List<EffectType> buffs = new List<EffectType>();
            try
            {
                for (int i = 0; i < param.Length; i++)
                {
                    EffectType buff = param[i].ToEnum<EffectType>(EffectType.DAMAGE);
                    if (buff != EffectType.PROVOKED && buff != EffectType.POISON_DEBUFF && buff != EffectType.IGNITE_DEBUFF && buff != EffectType.HEALTH_BUFF)
                    {
                        buffs.Add(buff);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("--ERROR PARSING PARAMETERS FOR EFFECT " + model.Id);
            }
            RandomBuffsParameters parameters = new RandomBuffsParameters(buffs);
            return parameters;
        }

        /// <summary>
        /// Unity's integer Random.Range excludes the upper bound, so each index from 0 to Count-1
        /// is equally likely.
        /// </summary>
        private EffectType GetRandomBuff(List<EffectType> _buffs)
        {
            int index = UnityEngine.Random.Range(0, _buffs.Count);
            EffectType type = _buffs[index];
            return type;
        }
    }
}
