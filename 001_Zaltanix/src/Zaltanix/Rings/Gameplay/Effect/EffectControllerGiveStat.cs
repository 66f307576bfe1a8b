/*
 * Moves part of the owner's stat to the other targets. The owner loses its stat value times a
 * multiplier, and that amount is split evenly among the targets that are not the owner. The
 * constructor parses the level's parameter string into owner-side and target-side parameter sets.
 * Execute emits a negative result for the owner, a positive result for each other target, an extra
 * zero-value result for each target the gift would fill up, and then enqueues the finish skill.
 * The parameter structs and classes that effect controllers read are declared alongside.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zaltanix.Rings.Battle;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Rings.Gameplay.Buff;
using Zaltanix.Rings.Gameplay.Skill;
using Zaltanix.RPG.Stats;
using UnityEngine;
namespace Zaltanix.Rings.Gameplay.Effect {
    public class EffectControllerGiveStat : EffectController {

        /// <summary>
        /// ownParams gives the stat and multiplier taken from the owner; targetParams gives the
        /// stat the targets receive.
        /// </summary>
        GiveStatParams parameters;

        public EffectControllerGiveStat(EffectModel _model, int _skillLevel, StatModifierFactory _statFactory) : base(_model, _skillLevel, _statFactory) {
            int i = Mathf.Clamp(this.level, 0, this.model.Parameters.Length - 1);
            string rawData = model.Parameters[i];

            this.parameters = ParseGiveStatParameters(rawData);

        }

        /// <summary>
        /// Expects "owner&amp;target", with each half handed to the base ParseParameters; without
        /// '&amp;', reading separated[1] throws.
        /// </summary>
        protected GiveStatParams ParseGiveStatParameters(string rawParam) {

            var separated = rawParam.Split('&');
            var firstPart = separated[0];
            var secondPart = separated[1];

            var paramOwning = ParseParameters(firstPart);
            var paramTarget = ParseParameters(secondPart);

            var result = new GiveStatParams(paramOwning, paramTarget);

            return result;
        }

        public override List<SkillResultTarget> Execute(BattleManager battleManager, RingsBattleCharacterController effectOwner, EffectTarget skillEffectTarget, RingsSkillModel skillModel = null) {
            this.battleManager = battleManager;
            var results = new List<SkillResultTarget>();

            int probIndex = Mathf.Clamp(level, 0, model.Probability.Length - 1);
            // Probability is stored as a fraction and scaled to percent, e.g. 0.8 becomes 80.
            var prob = model.Probability[probIndex] * 100;

            //Get Duration
            int indexDuration = Mathf.Clamp(level, 0, model.Duration.Length - 1);
            var duration = model.Duration[indexDuration];

            var targetCharacters = GetListOfTargets(skillEffectTarget, effectOwner.ID, battleManager, effectOwner.Owner.team.teamId);
            CleanDeadCharacters(ref targetCharacters);

            var valueToPass = 0f;
            var countTargets = targetCharacters.Count;
            // With no target left, nothing is taken from the owner and the finish skill is not
            // enqueued.
            if (countTargets > 0) {

                float owningValue = effectOwner.GetStatValue(parameters.ownParams.stat);

                // E.g. an owner stat of 200 with multiplier 0.3 gives 60 to take away.
                var valueToSub = owningValue * parameters.ownParams.multiplier;
                // The owner's modifier is negative and its result is fixed at SUCCESS, while each
                // target's result is rolled against prob.
                var stat = statFactory.CreateAddModifier(parameters.ownParams.stat, parameters.ownParams.stat.ToString(), -valueToSub, false, EStatValueType.CURRENT) as StatModifierAdd;
                SkillResultTarget trAux = new SkillResultTarget(EffectType.DIRECT_STAT_CHANGE, effectOwner, valueToSub, false, SkillResultPermanent.NOT_PERMANENT, model.Duration[Mathf.Clamp(level, 0, model.Duration.Length - 1)], 0, 0, 0, SkillResultSuccess.SUCCESS, SkillResultIsCritical.REGULAR, SkillResultApplyMode.ONCE, stat);
                results.Add(trAux);

                // The owner is left out of the divisor, e.g. 60 over three targets including the
                // owner gives 30 each. If every target is the owner, the float division yields
                // infinity or NaN, but the loop below skips all of them, so no result uses it.
                var valuePerTarget = valueToSub / targetCharacters.Count(t => !t.ID.Equals(effectOwner.ID));
                foreach (var target in targetCharacters) {


                    if (target.ID.Equals(effectOwner.ID)) {
                        continue;
                    }

                    valueToPass = valuePerTarget;

                    stat = statFactory.CreateAddModifier(parameters.targetParams.stat, parameters.targetParams.stat.ToString(), valueToPass, false, EStatValueType.CURRENT) as StatModifierAdd;

                    var resultSuccess = GetRandomResultSuccess(prob);
                    SkillResultTarget tr = new SkillResultTarget(model.EffectType, target, valueToPass, false, SkillResultPermanent.PERMANENT, model.Duration[Mathf.Clamp(level, 0, model.Duration.Length - 1)], 0, 0, 0, resultSuccess, SkillResultIsCritical.REGULAR, SkillResultApplyMode.ONCE, stat);
                    results.Add(tr);

                    var current = target.GetStatValue(parameters.ownParams.stat);
                    var currentBase = target.GetStatBaseValue(parameters.ownParams.stat);
                    // Compares against the target's base value of the owner-side stat, e.g.
                    // current 80 plus 30 reaches a base of 100, so a zero-value result is added
                    // after the main one.
                    var filledComplete = (current + valuePerTarget) >= currentBase;
                    if (filledComplete) {
                        var zero = 0f;
                        var trTemp = new SkillResultTarget(model.EffectType, target, zero, false, SkillResultPermanent.PERMANENT, duration, 0, 0, 0, resultSuccess, SkillResultIsCritical.REGULAR, SkillResultApplyMode.ONCE);
                        results.Add(trTemp);
                    }
                }

                //Apply skill when finish
                EnqueueOnFinishSkillIfExists(effectOwner, model.SkillWhenFinish, skillEffectTarget, 100);

            }
            return results;
        }
    }

    /// <summary>
    /// Parameter set for damage-style effects; the next-skill fields default to chance 0 and an
    /// empty name when omitted.
    /// </summary>
    public struct AttackAndDieParams {
        public float probability;
        public StatType stat;
        public float multiplier;
        public string onDeathSkill;
        public ConfigGameplay.STATVALUETYPE baseStatValue;

        public float probNextSkill;
        public string nextSkill;
		
        public AttackAndDieParams(float probability, StatType stat, float multiplier, string onDeathSkill, ConfigGameplay.STATVALUETYPE baseStatValue, float _probNextSkill = 0, string _nextSkill = "") {
            this.probability = probability;
            this.stat = stat;
            this.multiplier = multiplier;
            this.onDeathSkill = onDeathSkill;
            this.baseStatValue = baseStatValue;
            probNextSkill = _probNextSkill;
            nextSkill = _nextSkill;
        }
    }

    /// <summary>
    /// Holds a stat and an optional buff condition; all of its fields are private and set only
    /// through the constructor.
    /// </summary>
    public class DivideStatParams {
        private StatType stat = StatType.NONE;
        private EffectType conditionBuff;
        private bool haveConditionBuff;
        public DivideStatParams(StatType _stat, EffectType _conditionBuff, bool _haveConditionBuff) {
            stat = _stat;
            conditionBuff = _conditionBuff;
            haveConditionBuff = _haveConditionBuff;
        }
    }

    public class DirectStatParams {
        public StatType stat = StatType.NONE;
        public float multiplier;
        public EffectType conditionBuff;
        public bool haveConditionBuff;
        public DirectStatParams(StatType _stat, float _multiplier, EffectType _conditionBuff, bool _haveConditionBuff) {
            stat = _stat;
            multiplier = _multiplier;
            conditionBuff = _conditionBuff;
            haveConditionBuff = _haveConditionBuff;
        }
    }

    /// <summary>
    /// Pairs the owner-side and target-side parameter sets that EffectControllerGiveStat.Execute
    /// reads.
    /// </summary>
    public struct GiveStatParams {
        public AttackAndDieParams ownParams;
        public AttackAndDieParams targetParams;

        public GiveStatParams(AttackAndDieParams ownParams, AttackAndDieParams targetParams) {
            this.ownParams = ownParams;
            this.targetParams = targetParams;
        }
    }

    /// <summary>
    /// Same shape as AttackAndDieParams, but with a minimum and maximum multiplier instead of a
    /// single multiplier.
    /// </summary>
    public struct AttackAndDieRangeParams {
        public float probability;
        public StatType stat;
        public float multiplierMin;
        public float multiplierMax;
        public string onDeathSkill;
        public ConfigGameplay.STATVALUETYPE baseStatValue;

        public AttackAndDieRangeParams(float probability, StatType stat, float multiplierMin, float multiplierMax, string onDeathSkill, ConfigGameplay.STATVALUETYPE baseStatValue) {
            this.probability = probability;
            this.stat = stat;
            this.multiplierMin = multiplierMin;
            this.multiplierMax = multiplierMax;
            this.onDeathSkill = onDeathSkill;
            this.baseStatValue = baseStatValue;
        }
    }

    public class EffectControllerHelper {
        public EffectControllerHelper() {
        }
    }
}
