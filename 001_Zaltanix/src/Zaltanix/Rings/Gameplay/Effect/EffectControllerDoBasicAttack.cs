/*
 * Makes one character and a random teammate of it trade forced basic attacks for a configured
 * number of bounces, then returns a zero-value HP result per target. The constructor parses the
 * level's parameter string into a bounce count and per-bounce hit probabilities. Execute sets the
 * shared lastChar field from the effect target and then calls TargetRoutine. TargetRoutine picks a
 * partner with GetRndTargetWithout and, on each bounce, enqueues the current attacker's basic
 * attack on the other before swapping the two. lastChar must therefore be set before TargetRoutine
 * runs, and afterwards it holds whichever character would attack next.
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

    public class EffectControllerDoBasicAttack : EffectController {

        /// <summary>
        /// Number of bounces; a count of 0 or one that fails to parse means the loop in
        /// TargetRoutine never runs.
        /// </summary>
        private int maxBounces;
        /// <summary>
        /// Hit probability for each bounce as a fraction; index i serves bounce i, so the array
        /// needs at least maxBounces entries.
        /// </summary>
        private float[] probsHit;
        private RingsBattleCharacterController lastChar;

        public EffectControllerDoBasicAttack(EffectModel _model, int _skillLevel, StatModifierFactory _statFactory) : base(_model, _skillLevel, _statFactory) {
            // Levels past the end of Parameters reuse the last entry, e.g. level 5 with 3 entries
            // reads index 2.
            int i = Mathf.Clamp(this.level, 0, this.model.Parameters.Length - 1);
            string rawData = model.Parameters[i];

            ParseDoBasicParams(rawData);
        }

        private void ParseDoBasicParams(string _rawData) {
            // Expected shape is count&prob%prob..., e.g. "3&0.5%0.3%0.2" gives maxBounces 3 and
            // probsHit {0.5, 0.3, 0.2}; a string without '&' throws when _separated[1] is read,
            // outside the try.
            string[] _separated = _rawData.Split('&');

            var firstPart = _separated[0];
            var secondPart = _separated[1];

            try {
                //Parse bounces
                int.TryParse(firstPart, out this.maxBounces);

                string[] _prob = secondPart.Split('%');

                probsHit = new float[_prob.Length];

                for (int i = 0; i < _prob.Length; i++) {
                    float value = 0;
                    // A probability that fails to parse stays 0, so that bounce is enqueued with a
                    // chance argument of 0.
                    float.TryParse(_prob[i], out value);
                    probsHit[i] = value;
                }
            }
            catch (Exception) {
                Debug.LogError("--ERROR PARSING PARAMETERS FOR EFFECT BOUNCE " + model.Id);
            }
        }

        /// <summary>
        /// Returns a random member whose ID differs from _lastTarget, or null when none is left; a
        /// null _lastTarget leaves every member eligible. Integer Random.Range excludes its upper
        /// bound, so rnd is always a valid index.
        /// </summary>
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

            // Index 0 requires the effect target to hold at least one character, and that
            // character makes the first attack.
            lastChar = skillEffectTarget.GetCharacters()[0];

            //ATTACK LIST CHAIN
            bool successCalculation = TargetRoutine(ref targetCharacters, ref results, effectOwner, skillEffectTarget);

            // Each result carries value 0 and is rolled with chance 0; the attacks themselves are
            // only enqueued by TargetRoutine. Because TargetRoutine takes targetCharacters by ref
            // and cleans it again, this loop sees the list after that second cleanup.
            foreach (var target in targetCharacters) {
                var stat = new StatType("HP");
                float value = 0;

                SkillResultSuccess resultSuccess = GetRandomResultSuccess(0);

                SkillResultTarget tr = new SkillResultTarget(model.EffectType, target, value, false, SkillResultPermanent.PERMANENT, model.Duration[Mathf.Clamp(level, 0, model.Duration.Length - 1)], 0, 0, 0, resultSuccess, SkillResultIsCritical.REGULAR, SkillResultApplyMode.ONCE);
                results.Add(tr);
            }

            return results;
        }

        private bool TargetRoutine(ref List<RingsBattleCharacterController> targetCharacters, ref List<SkillResultTarget> targetResults, RingsBattleCharacterController effectOwner, EffectTarget skillEffectTarget) {
            bool successCalculation = true;

            //This is to check if somebody die somehow
            CleanDeadCharacters(ref targetCharacters);

            // Candidates come from lastChar's team, so the partner is a teammate of the first
            // attacker and never lastChar itself.
            var allChars = battleManager.GetAliveCharactersForTeam(lastChar.Owner.team.teamId, true, true);
            var of = GetRndTargetWithout(allChars, lastChar);

            if (of != null) {

                // Roles alternate on each bounce: with maxBounces 3, first attacker A and partner
                // B, the enqueued attacks are A on B, then B on A, then A on B.
                for (int i = 0; i < maxBounces; i++) {
                    var Ts = new List<RingsBattleCharacterController>();
                    Ts.Add(of);

                    var ET = new EffectTarget(lastChar, Ts, 0);

                    //Force the selected target on the basic attack
                    var skillModel = lastChar.GetSkillBasicAttack();
                    skillModel.forceSelectedTarget = true;
                    // probsHit[i] is a fraction, so 0.3 is passed as 30; only the last bounce's
                    // return value remains in successCalculation.
                    successCalculation = EnqueueSkillIfExists(lastChar, skillModel, ET, probsHit[i] * 100);

                    //Swap attacker and target for the next bounce
                    var temp = of;
                    of = lastChar;
                    lastChar = temp;
                }
            }

            return successCalculation;
        }
    }
}
