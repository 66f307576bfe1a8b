/*
 * Spreads a stat over all live targets in proportion to their base values while keeping the
 * group's current total. Execute parses the stat name from the level's parameter string and sums
 * the targets' base and current values. From the ratio of those sums it derives each target's new
 * value. The gap between the new and current value becomes an add or subtract modifier on a
 * per-target result, and a finish skill is queued afterwards.
 */
using Zaltanix.Lang;
using Zaltanix.Rings.Battle;
using Zaltanix.Rings.Config;
using Zaltanix.Rings.Gameplay.Skill;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Rings.RPG;
using Zaltanix.RPG.Stats;
using System.Collections.Generic;
using UnityEngine;

namespace Zaltanix.Rings.Gameplay.Effect
{
    public class EffectControllerDirectStatDivideEqual : EffectController
    {
        DivideStatParams parameters;

        public EffectControllerDirectStatDivideEqual(EffectModel _model, int _skillLevel, StatModifierFactory _statFactory) : base(_model, _skillLevel, _statFactory)
        {
        }

        protected void SetMainParameters(DivideStatParams newParams)
        {
            parameters = newParams;
        }

        public override List<SkillResultTarget> Execute(BattleManager battleManager, RingsBattleCharacterController effectOwner, EffectTarget skillEffectTarget, RingsSkillModel skillModel = null)
        {
            Debug.Log("#Effect# <color=yellow>-------- " + effectOwner.view.name + "  EXECUTES EFFECT DIRECT STAT MODIFICATION</color>");
            this.battleManager = battleManager;
            
            // Parameters, probability and duration each clamp the level into their own array
            // length, so these arrays may differ in length.
            int actualLevel = Mathf.Clamp(level, 0, model.Parameters.Length - 1);
            string rawParam = model.Parameters[actualLevel];
            string[] param = rawParam.Split('%');

            int probabilityIndex = Mathf.Clamp(level, 0, model.Probability.Length - 1);
            float probability = model.Probability[probabilityIndex] * 100;

            StatType stat = StatType.NONE;
            ConfigGameplay.STATVALUETYPE baseStatValue = ConfigGameplay.STATVALUETYPE.CURRENT;

            List<SkillResultTarget> results = new List<SkillResultTarget>();

            try
            {
                string parsed = param[0];

                // A name containing BASE in any case switches to base values and keeps the part
                // after the first underscore, so BASE_SPEED parses as SPEED. A name with no
                // underscore throws and is caught below.
                if (parsed.ToUpper().Contains("BASE"))
                {
                    baseStatValue = ConfigGameplay.STATVALUETYPE.BASE;
                    parsed = parsed.Split('_')[1]; //BASE_ATTACK  or BASE_SPEED  or BASE_MANA
                }

                stat = parsed.Parse<StatType, RingsStatType>();
            }
            catch (System.Exception e)
            {
                Debug.LogError("--ERROR PARSING PARAMETERS FOR EFFECT " + model.Id);
                // When parsing fails, no results are returned and no finish skill is queued.
                return results;
            }

            List<RingsBattleCharacterController> targets = GetListOfTargets(skillEffectTarget, effectOwner.ID, battleManager, effectOwner.Owner.team.teamId);
            CleanDeadCharacters(ref targets);

            float totalTargetsSpeed = 0f;
            float totalTargetsBaseSpeed = 0f;

            foreach (RingsBattleCharacterController target in targets)
            {
                totalTargetsBaseSpeed += target.GetStatBaseValue(stat);
                totalTargetsSpeed += target.GetStatValue(stat);
            }

            // Ratio of the current total to the base total. Example: base values 100 and 200 with
            // current values of 150 each give 300/300 = 1.
            float indexTargets = totalTargetsSpeed / totalTargetsBaseSpeed;

            foreach (RingsBattleCharacterController target in targets)
            {
                // Each target's share of the current total: with ratio 1 the base-100 target gets
                // 100 and the base-200 target gets 200, so the group sum stays at 300.
                float baseSpeed = target.GetStatBaseValue(stat) * indexTargets;
                float nValue = target.GetStatValue(stat);
                // In the example the first target gets -50 and the second +50. The sign picks
                // subtract or add, and the modifier always carries the absolute amount.
                float actualValue = baseSpeed - nValue;
                StatModifier modifier;
                if(actualValue >= 0)
                    modifier = statFactory.CreateAddModifier(stat, stat.ToString(), Mathf.Abs(actualValue), false, EStatValueType.BASE);
                else
                    modifier = statFactory.CreateSubModifier(stat, stat.ToString(), Mathf.Abs(actualValue), false, EStatValueType.BASE);

                SkillResultSuccess success = GetRandomResultSuccess(probability);
                // The result value is the target's new value, not the difference; the difference
                // appears only in the modifier.
                SkillResultTarget inst = new SkillResultTarget(model.EffectType, target, baseSpeed, false, SkillResultPermanent.PERMANENT, model.Duration[Mathf.Clamp(level, 0, model.Duration.Length - 1)], 0, 0, 0, success, SkillResultIsCritical.REGULAR, SkillResultApplyMode.ONCE, modifier);
                results.Add(inst);
            }

            EnqueueOnFinishSkillIfExists(effectOwner, model.SkillWhenFinish, skillEffectTarget, 100f);

            return results;
        }
    }
}
