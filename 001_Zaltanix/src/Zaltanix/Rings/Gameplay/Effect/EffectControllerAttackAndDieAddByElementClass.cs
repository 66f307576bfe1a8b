/*
 * Attacks every live target, with damage that grows with how many alive characters of the owner's
 * team match configured class or element conditions. The model parameter is split at '&' into base
 * parameters, bonus parameters and a condition list. Execute counts the matching characters once
 * through CheckConditions, then adds that count times the bonus hit power to each target's doubled
 * base power. Kills, the on-death skill, the next skill and the finish skill then follow the same
 * rules as the base attack.
 */
using Zaltanix.Core.Game.Utils;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zaltanix.Rings.Battle;
using Zaltanix.Rings.Gameplay.Skill;
using Zaltanix.Rings.RingsCharacter;
using System;
using System.Collections.Generic;
using UnityEngine;
using Zaltanix.Rings.RPG;
using Zaltanix.RPG.Stats;

namespace Zaltanix.Rings.Gameplay.Effect
{
    /// <summary>
    /// Selects whether a condition compares class or element.
    /// </summary>
    enum COND_ELEMENT_CLASS_TYPE
    {
        ELEMENT,
        CLASS
    }
    /// <summary>
    /// One parsed condition. Only the field matching conditionType is compared, and a NONE value is
    /// filled with the owner's class or element the first time CheckConditions uses it.
    /// </summary>
    class ElementClassConditions
    {
        public COND_ELEMENT_CLASS_TYPE conditionType;
        public CLASS_TYPE classType;
        public ELEMENT_TYPE elementType;
        public ElementClassConditions(COND_ELEMENT_CLASS_TYPE _conditionType, CLASS_TYPE _classType = CLASS_TYPE.NONE, ELEMENT_TYPE _elementType = ELEMENT_TYPE.NONE)
        {
            conditionType = _conditionType;
            classType = _classType;
            elementType = _elementType;
        }
    }
    class AddConditions
    {
        public List<ElementClassConditions> conditions;

        public AddConditions(List<ElementClassConditions> _conditions)
        {
            conditions = _conditions;
        }
    }
    public class EffectControllerAttackAndDieAddByElementClass : EffectController
    {
        /// <summary>
        /// Condition value meaning "match the owner's own class or element"; it is kept as NONE at
        /// parse time.
        /// </summary>
        const string conditionSame = "SAME";
        AttackAndDieParams parameters;
        AttackAndDieParams conditionParameters;
        AddConditions conditions;

        public EffectControllerAttackAndDieAddByElementClass(EffectModel _model, int _skillLevel, StatModifierFactory _statFactory) : base(_model, _skillLevel, _statFactory)
        {
            int paramLevel = Mathf.Clamp(level, 0, model.Parameters.Length - 1);
            string rawParam = model.Parameters[paramLevel];
            ParseAllParameters(rawParam);
        }

        /// <summary>
        /// Entries are separated by '#' and each has the form "TYPE%VALUE". For example,
        /// "CLASS%SAME#ELEMENT%FIRE" gives a class condition resolved from the owner and an element
        /// condition for FIRE.
        /// </summary>
        AddConditions ParseConditionsParameters(string rawParam)
        {
            string[] conds = rawParam.Split('#');
            // Declared outside the loop, so a value set by one entry carries into later entries.
            // In "CLASS%SLIME#CLASS%SAME" both conditions end up with SLIME, and SAME leaves NONE
            // only when no earlier entry set that type.
            CLASS_TYPE ownerClass = CLASS_TYPE.NONE;
            ELEMENT_TYPE ownerElement = ELEMENT_TYPE.NONE;
            List<ElementClassConditions> condsList = new List<ElementClassConditions>();

            try
            {
                for (int i = 0; i < conds.Length; i++)
                {
                    string[] condData = conds[i].Split('%');

                    var condType = condData[0].ToEnum(COND_ELEMENT_CLASS_TYPE.ELEMENT);

                    // Equals is case-sensitive, so only the exact text "SAME" is treated as the
                    // owner's value.
                    if (!condData[1].Equals(conditionSame))
                    {
                        if (condType == COND_ELEMENT_CLASS_TYPE.CLASS)
                        {
                            ownerClass = condData[1].ToEnum(CLASS_TYPE.SLIME);
                        }
                        else if (condType == COND_ELEMENT_CLASS_TYPE.ELEMENT)
                        {
                            ownerElement = condData[1].ToEnum(ELEMENT_TYPE.FIRE);
                        }
                    }

                    // Both current values are passed regardless of type, so a condition also
                    // carries the other type's value; CheckConditions reads only the one its type
                    // selects.
                    ElementClassConditions cond = new ElementClassConditions(condType, ownerClass, ownerElement);
                    condsList.Add(cond);
                }
            }
            catch (Exception)
            {
                // An entry without '%' makes condData[1] throw. The error is logged, and the
                // conditions parsed before that entry are still returned.
                Debug.LogError("--ERROR PARSING PARAMETERS FOR EFFECT " + model.Id);
            }

            AddConditions condition = new AddConditions(condsList);
            return condition;
        }

        /// <summary>
        /// Expects three '&amp;'-separated parts, in this order: base parameters, bonus parameters,
        /// conditions.
        /// </summary>
        void ParseAllParameters(string rawParam)
        {
            string[] parameters = rawParam.Split('&');

            int probLevel = Mathf.Clamp(level, 0, model.Probability.Length - 1);
            float prob = model.Probability[probLevel] * 100;

            try
            {
                string rawParam0 = parameters[0];
                this.parameters = ParseParameters(rawParam0);

                rawParam0 = parameters[1];
                this.conditionParameters = ParseParameters(rawParam0);

                rawParam0 = parameters[2];
                conditions = ParseConditionsParameters(rawParam0);
            }
            catch (Exception)
            {
                // If parts are missing, the fields after the failing index stay unassigned after
                // this log; with only two parts, conditions stays null.
                Debug.LogError("--ERROR PARSING PARAMETERS FOR EFFECT " + model.Id);
            }
        }

        /// <summary>
        /// A character counts once if it matches any condition, however many it matches. For
        /// example, with owner element FIRE, conditions [ELEMENT SAME] and an alive list of four
        /// holding two FIRE characters, the result is 2.
        /// </summary>
        int CheckConditions(RingsBattleCharacterController _owner)
        {
            int positives = 0;

            // Uses battleManager, so it must run after Execute assigns it.
            List<RingsBattleCharacterController> otherCharacters = battleManager.GetAliveCharactersForTeam(_owner.Owner.team.teamId, true);
            foreach (var character in otherCharacters)
            {
                bool isPositive = false;
                for (int i = 0; i < conditions.conditions.Count; i++)
                {
                    ElementClassConditions condition = conditions.conditions[i];
                    switch (condition.conditionType)
                    {
                        case COND_ELEMENT_CLASS_TYPE.CLASS:

                            if (condition.classType == CLASS_TYPE.NONE)
                            {
                                // Writes the owner's class into the stored condition itself, so
                                // later calls keep the first owner's class instead of reading it
                                // again.
                                condition.classType = _owner.GetClassType();
                            }

                            if (character.GetClassType() == condition.classType)
                            {
                                isPositive = true;
                            }
                            break;
                        case COND_ELEMENT_CLASS_TYPE.ELEMENT:

                            if (condition.elementType == ELEMENT_TYPE.NONE)
                            {
                                condition.elementType = _owner.GetElementType();
                            }

                            if (character.GetElementType() == condition.elementType)
                            {
                                isPositive = true;
                            }
                            break;
                    }
                }
                if (isPositive)
                {
                    positives++;
                }
            }
            return positives;
        }

        public override List<SkillResultTarget> Execute(BattleManager battleManager, RingsBattleCharacterController effectOwner, EffectTarget skillEffectTarget, RingsSkillModel skillModel = null)
        {
            // Assigned before CheckConditions, which reads it.
            this.battleManager = battleManager;

            List<SkillResultTarget> targetResults = new List<SkillResultTarget>();

            Debug.Log("#Effect# <color=yellow>-------- " + effectOwner.view.name + "  EXECUTES EFFECT ATTACK AND DIE</color>");

            List<RingsBattleCharacterController> targetCharacters = GetListOfTargets(skillEffectTarget, effectOwner.ID, battleManager, effectOwner.Owner.team.teamId);
            CleanDeadCharacters(ref targetCharacters);

            // Computed once per Execute, before the loop, so every target receives the same bonus
            // count.
            int positiveCheck = CheckConditions(effectOwner);
            int deaths = 0;

            foreach (RingsBattleCharacterController target in targetCharacters)
            {
                var hitPower = ConfigGameplay.CalculateHitPower(effectOwner, target, parameters.stat, parameters.multiplier, parameters.baseStatValue);
                hitPower.power += hitPower.power;

                if (positiveCheck > 0)
                {
                    var conditionHitPower = ConfigGameplay.CalculateHitPower(effectOwner, target, conditionParameters.stat, conditionParameters.multiplier, conditionParameters.baseStatValue);
                    // Adds count times the bonus power. A base of 50 doubled to 100, with count 2
                    // and bonus power 10, gives 120. With count 0 the bonus set is not evaluated
                    // at all.
                    hitPower.power += positiveCheck * conditionHitPower.power;
                }

                StatModifier hitModifier = statFactory.CreateSubModifier(StatType.HP, "hp", hitPower.power, false);

                // The kill check uses the power including the bonus.
                if (ConfigGameplay.AttackKillsEnemy(hitPower.power, 0, effectOwner.GetElementType(), target))
                {
                    deaths++;
                }

                var isCritical = hitPower.critical ? SkillResultIsCritical.CRITICAL : SkillResultIsCritical.NORMAL;
                var resultSuccess = GetRandomResultSuccess(parameters.probability);

                SkillResultTarget skillResultTarget = new SkillResultTarget(model.EffectType, target, hitPower.power, false, SkillResultPermanent.NOT_PERMANENT, model.Duration[Mathf.Clamp(level, 0, model.Duration.Length - 1)], 0, 0, 0, resultSuccess, isCritical, SkillResultApplyMode.ONCE);
                targetResults.Add(skillResultTarget);
            }

            // When the on-death skill is empty or "NONE", the next skill is queued with
            // probNextSkill scaled by 100, followed by the finish skill at 100.
            if (parameters.onDeathSkill == String.Empty || parameters.onDeathSkill.ToUpper() == "NONE")
            {
                if (parameters.nextSkill != String.Empty && parameters.nextSkill.ToUpper() != "NONE")
                {
                    EnqueueOnFinishSkillIfExists(effectOwner, parameters.nextSkill, skillEffectTarget, parameters.probNextSkill * 100);
                }

                EnqueueOnFinishSkillIfExists(effectOwner, model.SkillWhenFinish, skillEffectTarget, 100);
                return targetResults;
            }

            // Otherwise one self-targeted on-death skill is queued per counted kill, then the
            // finish skill; the next skill is skipped.
            for (int i = 0; i < deaths; i++)
            {
                EffectTarget selfTarget = new EffectTarget(effectOwner, new List<RingsBattleCharacterController> { effectOwner }, 0);
                effectOwner.EnqueueNonCharacterSkill(effectOwner, parameters.onDeathSkill, selfTarget);
            }

            EnqueueOnFinishSkillIfExists(effectOwner, model.SkillWhenFinish, skillEffectTarget, 100);
            return targetResults;
        }

        /// <summary>
        /// Returns the base power only, without the doubling or the condition bonus.
        /// </summary>
        public virtual float CalculateHitPowerToTarget(RingsBattleCharacterController attacker, RingsBattleCharacterController target)
        {
            return ConfigGameplay.CalculateHitPower(attacker, target, parameters.stat, parameters.multiplier, parameters.baseStatValue).power;
        }
    }
}
