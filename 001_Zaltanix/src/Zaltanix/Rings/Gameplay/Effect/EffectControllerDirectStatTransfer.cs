/*
 * Moves a share of a stat between the effect owner and each live target by emitting paired
 * results. One result goes on the target, and a mirror result goes on the owner with the opposite
 * give or take type. The first parameter field picks the direction, the second the stat and the
 * third the fraction. The amounts are only computed and attached to results here; no stat modifier
 * object is created.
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

namespace Zaltanix.Rings.Gameplay.Effect
{
    /// <summary>
    /// Take or give across the target and owner the stated stats.
    /// </summary>
    public class EffectControllerDirectStatTransfer : EffectController
    {
        DivideStatParams parameters;

        public EffectControllerDirectStatTransfer(EffectModel _model, int _skillLevel, StatModifierFactory _statFactory) : base(_model, _skillLevel, _statFactory)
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

            int actualLevel = Mathf.Clamp(level, 0, model.Parameters.Length - 1);
            string rawParam = model.Parameters[actualLevel];
            string[] param = rawParam.Split('%');

            int probabilityIndex = Mathf.Clamp(level, 0, model.Probability.Length - 1);
            float probability = model.Probability[probabilityIndex] * 100;

            StatType stat = StatType.NONE;
            ConfigGameplay.STATVALUETYPE baseStatValue = ConfigGameplay.STATVALUETYPE.CURRENT;

            List<SkillResultTarget> results = new List<SkillResultTarget>();
            float gain = 0f;

            bool giveToEnemy = false;

            try
            {
                string giveOrTake = param[0];

                // Only the exact, case-sensitive word GIVE selects giving; any other first field
                // means taking.
                if(giveOrTake.Equals("GIVE"))
                {
                    giveToEnemy = true;
                }

                string parsed = param[1];

                if (parsed.ToUpper().Contains("BASE"))
                {
                    baseStatValue = ConfigGameplay.STATVALUETYPE.BASE;
                    parsed = parsed.Split('_')[1]; //BASE_ATTACK  or BASE_SPEED  or BASE_MANA
                }

                stat = parsed.Parse<StatType, RingsStatType>();

                // A non-numeric third field leaves the fraction at 0, so the amount becomes -1.
                float.TryParse(param[2], out gain);

            }
            catch (System.Exception e)
            {
                Debug.LogError("--ERROR PARSING PARAMETERS FOR EFFECT " + model.Id);
                // A parse failure returns no results and skips the finish skill.
                return results;
            }

            List<RingsBattleCharacterController> targets = GetListOfTargets(skillEffectTarget, effectOwner.ID, battleManager, effectOwner.Owner.team.teamId);
            CleanDeadCharacters(ref targets);

            float tempStat = 0f;
            float tempGain = 0f;

            // When giving, the amount depends only on the owner and is computed once before the
            // loop: an owner stat of 200 with fraction 0.25 gives 50 - 1 = 49 for every target.
            if (giveToEnemy)
            {
                tempStat = effectOwner.GetStatValue(stat);
                tempGain = tempStat*gain;
                tempGain = tempGain - 1;
            }

            foreach (RingsBattleCharacterController target in targets)
            {

                // When taking, each target's own current stat sets the amount; for example, 300
                // times 0.1 gives 30 - 1 = 29.
                if (!giveToEnemy)
                {
                    tempStat = target.GetStatValue(stat);
                    tempGain = tempStat * gain;
                    tempGain = tempGain - 1;
                }

                // The target result and its mirror owner result share one success roll.
                SkillResultSuccess success = GetRandomResultSuccess(probability);
                EffectType BuffEffectType = (giveToEnemy) ? EffectType.STAT_GIVE : EffectType.STAT_TAKE;
                SkillResultTarget inst = new SkillResultTarget(BuffEffectType, target, tempGain, false, SkillResultPermanent.PERMANENT, model.Duration[Mathf.Clamp(level, 0, model.Duration.Length - 1)], 0, 0, 0, success, SkillResultIsCritical.REGULAR, SkillResultApplyMode.ONCE, null);
                results.Add(inst);

                // The owner receives the opposite type with the same amount, so each target yields
                // two results, target first and owner second.
                EffectType BuffEffectTypeS = (!giveToEnemy) ? EffectType.STAT_GIVE : EffectType.STAT_TAKE;
                SkillResultTarget instS = new SkillResultTarget(BuffEffectTypeS, effectOwner, tempGain, false, SkillResultPermanent.PERMANENT, model.Duration[Mathf.Clamp(level, 0, model.Duration.Length - 1)], 0, 0, 0, success, SkillResultIsCritical.REGULAR, SkillResultApplyMode.ONCE, null);
                results.Add(instS);
            }

            EnqueueOnFinishSkillIfExists(effectOwner, model.SkillWhenFinish, skillEffectTarget, 100f);

            return results;
        }
    }
}
