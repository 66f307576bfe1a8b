/*
 * Deals a number of hits to targets picked at random, with each hit landing at a fixed chance, and
 * turns the landed hits on each target into one damage result. The constructor splits the level's
 * parameter string at '&'. The left side goes to the base ParseParameters for the stat, multiplier
 * and success probability; the right side gives the hit count and the per-hit chance. Execute
 * first gives each hit a target index, then rolls each hit and counts landed hits per target, and
 * finally scales the multiplier by that count when computing hit power.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zaltanix.Rings.Battle;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Rings.Gameplay.Buff;
using Zaltanix.Rings.Gameplay.Skill;
using Zaltanix.RPG.Stats;

namespace Zaltanix.Rings.Gameplay.Effect {

    public class EffectControllerDoRandomMultipleAttack : EffectController {

        /// <summary>
        /// Stat, multiplier, base stat value and success probability used for every target's hit
        /// power.
        /// </summary>
        AttackAndDieParams parameters;
        private int maxHits;
        private float probHit;
        private RingsBattleCharacterController lastChar;

        public EffectControllerDoRandomMultipleAttack(EffectModel _model, int _skillLevel, StatModifierFactory _statFactory) : base(_model, _skillLevel, _statFactory) {
            int i = Mathf.Clamp(this.level, 0, this.model.Parameters.Length - 1);
            string rawData = model.Parameters[i];

            // Expected shape is "<base params>&hits%chance", e.g. a right side of "5%0.25" gives 5
            // hits at chance 0.25; a string without '&' throws before the hit part is parsed.
            var separated = rawData.Split('&');

            this.parameters = ParseParameters(separated[0]);

            ParseDoBasicParams(separated[1]);

        }

        private void ParseDoBasicParams(string _rawData) {
            var _separated = _rawData.Split('%');

            var firstPart = _separated[0];
            var secondPart = _separated[1];

            try {
                //Parse hits and hit probability
                int.TryParse(firstPart, out this.maxHits);
                float.TryParse(secondPart, out this.probHit);

            }
            catch (Exception) {
                Debug.LogError("--ERROR PARSING PARAMETERS FOR EFFECT BOUNCE " + model.Id);
            }
        }

        private RingsBattleCharacterController GetRndTargetWithout(List<RingsBattleCharacterController> _list, RingsBattleCharacterController _lastTarget) {
            var otherChars = new List<RingsBattleCharacterController>();

            //Get all different characters
            foreach (var realChar in _list) {
                if (_lastTarget == null) {
                    otherChars.Add(realChar);
                }
                else {
                    if (realChar.ID != _lastTarget.ID) {
                        otherChars.Add(realChar);
                    }
                }
            }

            //Get a random one if there is any other
            if (otherChars.Count == 0) {
                return null;
            }

            int rnd = UnityEngine.Random.Range(0, otherChars.Count);
            var next = otherChars[rnd];
            return next;
        }

        public override List<SkillResultTarget> Execute(BattleManager battleManager, RingsBattleCharacterController effectOwner, EffectTarget skillEffectTarget, RingsSkillModel skillModel = null) {
            this.battleManager = battleManager;
            var results = new List<SkillResultTarget>();
            Debug.Log("#Effect# <color=yellow>-------- " + effectOwner.view.name + "  EXECUTES EFFECT ATTACK AND DIE</color>");

            var targetCharacters = GetListOfTargets(skillEffectTarget, effectOwner.ID, battleManager, effectOwner.Owner.team.teamId);
            CleanDeadCharacters(ref targetCharacters);
            // With no target left after cleanup there is nothing to index, so the empty list is
            // returned before any roll.
            if (targetCharacters.Count == 0) {
                return results;
            }

            var arrayTargetHit = new int[maxHits];//Target index chosen for each hit

            for (int i = 0; i < this.maxHits; i++) {
                int targetRnd = UnityEngine.Random.Range(0, targetCharacters.Count);
                arrayTargetHit[i] = targetRnd;
            }

            //Calculate num of hits
            var hitMultiplied = new float[targetCharacters.Count];

            for (int i = 0; i < arrayTargetHit.Length; i++) {

                // A hit lands when a roll in [0, totalShuffle) comes out 0, so the chance is
                // 1/totalShuffle; truncation turns 0.3 into 3 (chance 1/3), and any chance above
                // 0.5 gives at most 1, so every hit lands.
                int totalShuffle = (int)(1 / probHit);
                int rnd = UnityEngine.Random.Range(0, totalShuffle);

                if (rnd == 0) {
                    hitMultiplied[arrayTargetHit[i]] = hitMultiplied[arrayTargetHit[i]] + 1;
                }
            }

            // Every target gets a result, including one with no landed hit, whose multiplier
            // becomes 0.
            for (int i = 0; i < targetCharacters.Count; i++) {
                var targetFlat = targetCharacters[i];
                var hp = ConfigGameplay.CalculateHitPower(
                    effectOwner,
                    targetFlat,
                     parameters.stat,
                     parameters.multiplier * hitMultiplied[i],
                     parameters.baseStatValue);

                // Doubles the computed power before it is stored in the result.
                hp.power += hp.power;

                var stat = statFactory.CreateSubModifier(StatType.HP, "hp", hp.power, false, EStatValueType.CURRENT);

                var isCritical = hp.critical ? SkillResultIsCritical.CRITICAL : SkillResultIsCritical.REGULAR;

                // Success is rolled from the parsed probability, while the critical flag comes
                // from the hit-power calculation.
                SkillResultSuccess resultSuccess = GetRandomResultSuccess(parameters.probability);

                SkillResultTarget tr = new SkillResultTarget(model.EffectType, targetFlat, hp.power, false, SkillResultPermanent.NOT_PERMANENT, model.Duration[Mathf.Clamp(level, 0, model.Duration.Length - 1)], 0, 0, 0, resultSuccess, isCritical, SkillResultApplyMode.ONCE);
                results.Add(tr);
            }

            return results;
        }
    }
}
