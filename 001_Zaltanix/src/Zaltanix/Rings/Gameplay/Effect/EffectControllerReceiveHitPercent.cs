/*
 * Turns a percentage of the damage carried by the effect target into an HP change for each target,
 * positive for heal and negative for damage. Execute parses the level's parameter string on every
 * call, builds one HP add-modifier result per target, and then enqueues the finish skill.
 */
using System;
using System.Collections.Generic;
using Zaltanix.Rings.Battle;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Rings.Gameplay.Buff;
using Zaltanix.Rings.Gameplay.Skill;
using Zaltanix.RPG.Stats;
using UnityEngine;

namespace Zaltanix.Rings.Gameplay.Effect {
    public class EffectControllerReceiveHitPercent : EffectController {

        public EffectControllerReceiveHitPercent(EffectModel _model, int _skillLevel, StatModifierFactory _statFactory) : base(_model, _skillLevel, _statFactory) {

        }

        public override List<SkillResultTarget> Execute(BattleManager battleManager, RingsBattleCharacterController effectOwner, EffectTarget skillEffectTarget, RingsSkillModel skillModel = null) {

            Debug.Log("#Effect# <color=yellow>-------- " + effectOwner.view.name + "  EXECUTES EFFECT DIRECT STAT MODIFICATION</color>");

            this.battleManager = battleManager;

            var i = Mathf.Clamp(this.level, 0, this.model.Parameters.Length - 1);
            string rawData = this.model.Parameters[i];

            // Expected shape is "HEAL%0.5" or "DAMAGE%0.5": the mode comes from the left side and
            // the fraction from the right.
            var parameters = rawData.Split('%');

            var temp = Mathf.Clamp(this.level, 0, this.model.Probability.Length - 1);
            var prob = this.model.Probability[temp] * 100;

            StatType stat = StatType.HP;
            ConfigGameplay.STATVALUETYPE baseValue = ConfigGameplay.STATVALUETYPE.CURRENT;

            var results = new List<SkillResultTarget>();
            float param = 0;

            // Stays true when the text names neither mode, so unrecognised text acts like HEAL;
            // HEAL is tested first, so text containing both words also counts as HEAL.
            bool dmg = true;

            try {
                var firstParam = parameters[0];

                //HEAL:+ OR DAMAGE:-
                if (firstParam.ToUpper().Contains("HEAL")) {
                    dmg = true;
                }
                else if (firstParam.ToUpper().Contains("DAMAGE")) {
                    dmg = false;
                }

                //Porcentaje
                var strParam = parameters[1];
                float.TryParse(strParam, out param);
            }
            catch (Exception) {
                Debug.LogError("--ERROR PARSING PARAMETERS FOR EFFECT " + this.model.Id);
                // A missing '%' makes parameters[1] throw, so the effect returns no results and
                // enqueues no finish skill.
                return results;
            }

            // E.g. param 0.5 with damage 40 gives 20, applied as +20 for HEAL or -20 for DAMAGE.
            var total = param * skillEffectTarget.damage;

            var targetCharacters = GetListOfTargets(skillEffectTarget, effectOwner.ID, battleManager, effectOwner.Owner.team.teamId);
            CleanDeadCharacters(ref targetCharacters);
            foreach (var target in targetCharacters) {
                // The sign is forced by the mode whatever the signs of param and damage, so a
                // negative damage value still heals under HEAL.
                if (!dmg) {
                    total = -Mathf.Abs(total);
                }
                else {
                    total = Mathf.Abs(total);
                }

                StatModifier stat2;

                stat2 = stat2 = statFactory.CreateAddModifier(stat, stat.ToString(), total, false, EStatValueType.CURRENT) as StatModifierAdd; ;

                // Each target rolls success separately against prob, the fraction scaled to
                // percent.
                var resultSuccess = GetRandomResultSuccess(prob);
                SkillResultTarget tr = new SkillResultTarget(model.EffectType, target, total, false, SkillResultPermanent.PERMANENT, model.Duration[Mathf.Clamp(level, 0, model.Duration.Length - 1)], 0, 0, 0, resultSuccess, SkillResultIsCritical.REGULAR, SkillResultApplyMode.ONCE, stat2);
                results.Add(tr);
            }

            //Apply skill when finish
            EnqueueOnFinishSkillIfExists(effectOwner, model.SkillWhenFinish, skillEffectTarget, 100);

            return results;
        }
    }
}
