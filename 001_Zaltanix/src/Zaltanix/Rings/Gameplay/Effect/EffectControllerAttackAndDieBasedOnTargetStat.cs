using Zaltanix.Rings.Battle;
using Zaltanix.Rings.Gameplay.Skill;
using Zaltanix.Rings.RingsCharacter;
using System;
using System.Collections.Generic;
using UnityEngine;
using Zaltanix.Rings.RPG;
using Zaltanix.Lang;
using Zaltanix.RPG.Stats;

namespace Zaltanix.Rings.Gameplay.Effect
{
    public class EffectControllerAttackAndDieBasedOnTargetStat : EffectController
    {
        StatType stat; // Acá guardo el StatType, que es un enum
        float percentStat; // Acá guardo el porcentaje del stat a comprobar

        // Dado que es medio complicado armar el porcentaje mediante el Parse de GSheet
        // Decidí ponerle bastante arbitrariedad, y obligarlo a que siempre haya dos parámetros,
        // Uno es el que va a aplicarse si el stat de arriba se pasa de porcentaje y el otro al revés

        // firstParameters --> el parámetro que se usa si el stat se pasa del porcentaje
        // secondParameters --> la inversa
        AttackAndDieParams firstParameters;
        AttackAndDieParams secondParameters;

        // hay que pisar el setter de parameters porque sino no estaría soportando el While_Value,
        // estaría soportando solamente el Do_Damage
        AttackAndDieParams parameters { set { firstParameters = value; } }

        public EffectControllerAttackAndDieBasedOnTargetStat(EffectModel _model, int _skillLevel, StatModifierFactory _statFactory) : base(_model, _skillLevel, _statFactory)
        {
            int paramLevel = Mathf.Clamp(level, 0, model.Parameters.Length - 1);
            string rawParam = model.Parameters[paramLevel];
            SetBothParameters(rawParam);
        }

        void SetBothParameters(string rawParam)
        {
            // IF_STAT(HP%50&DO_DAMAGE_LIFE%30&DO_DAMAGE_LIFE%100) (textualmente)
            string[] parameters = rawParam.Split('&');

            string first = parameters[0];   // IF_STAT(HP%50)
            string second = parameters[1];  // DO_DAMAGE_LIFE%30
            string third = parameters[2];   // DO_DAMAGE_LIFE%100


            firstParameters = ParseParameters(second);  // DO_DAMAGE_LIFE%30
            secondParameters = ParseParameters(third);  // DO_DAMAGE_LIFE%100

            stat = StatType.NONE;
            string[] ifStat = first.Split('%');         // IF_STAT(HP%50) --> [HP],[50]
            string statParam = ifStat[0];               // [HP]

            stat = EnumBaseType.Parse<StatType, RingsStatType>(statParam); // PARSING HP == LIFE (entre el sistema nuevo y el antiguo)

            Single.TryParse(ifStat[1], out percentStat); // [50] -->  50f --> percentStat
        }

        AttackAndDieParams GetCurrentParameters(RingsBattleCharacterController _target)
        {
            float statToCheck = Mathf.Abs(percentStat) / 100f;

            float targetActualStatValue = _target.GetStatValue(stat);           // el valor actual del stat
            float targetMaxStatValue = _target.GetStatBaseValue(stat);          // el valor base del stat
            float percentValue = targetMaxStatValue * statToCheck;              // valor base del stat * porcentaje

            bool UsePositiveParam = targetActualStatValue > percentValue;       // Si el valor actual supera ese límite se usa el primer parámetro


            AttackAndDieParams currentParameters = UsePositiveParam ? firstParameters : secondParameters;
            return currentParameters;
        }

        protected override AttackAndDieParams ParseParameters(string rawParam)
        {
            return base.ParseParameters(rawParam);
        }

        public override List<SkillResultTarget> Execute(BattleManager battleManager, RingsBattleCharacterController effectOwner, EffectTarget skillEffectTarget, RingsSkillModel skillModel = null)
        {
            this.battleManager = battleManager;
            List<SkillResultTarget> targetResults = new List<SkillResultTarget>();
            Debug.Log("#Effect# <color=yellow>-------- " + effectOwner.view.name + "  EXECUTES EFFECT ATTACK AND DIE</color>");
            List<RingsBattleCharacterController> targetCharacters = GetListOfTargets(skillEffectTarget, effectOwner.ID, battleManager, effectOwner.Owner.team.teamId);
            CleanDeadCharacters(ref targetCharacters);

            int deaths = 0;

            foreach (RingsBattleCharacterController target in targetCharacters)
            {
                AttackAndDieParams parameterToUse = GetCurrentParameters(target);

                var hitPower = ConfigGameplay.CalculateHitPower(effectOwner, target, parameterToUse.stat, parameterToUse.multiplier, parameterToUse.baseStatValue);
                hitPower.power += hitPower.power;

                StatModifier hitModifier = statFactory.CreateSubModifier(StatType.HP, "hp", hitPower.power, false);

                if (ConfigGameplay.AttackKillsEnemy(hitPower.power, 0, effectOwner.GetElementType(), target))
                {
                    deaths++;
                    EnqueueOnFinishSkillIfExists(effectOwner, parameterToUse.onDeathSkill, new EffectTarget(effectOwner, new List<RingsBattleCharacterController> { effectOwner }, 0));
                }

                var isCritical = hitPower.critical ? SkillResultIsCritical.CRITICAL : SkillResultIsCritical.NORMAL;
                var resultSuccess = GetRandomResultSuccess(parameterToUse.probability);

                SkillResultTarget skillResultTarget = new SkillResultTarget(model.EffectType, target, hitPower.power, false, SkillResultPermanent.NOT_PERMANENT, model.Duration[Mathf.Clamp(level, 0, model.Duration.Length - 1)], 0, 0, 0, resultSuccess, isCritical, SkillResultApplyMode.ONCE);
                targetResults.Add(skillResultTarget);
            }

            EnqueueOnFinishSkillIfExists(effectOwner, model.SkillWhenFinish, skillEffectTarget, 100f);
            return targetResults;
        }

        public virtual float CalculateHitPowerToTarget(RingsBattleCharacterController attacker, RingsBattleCharacterController target)
        {
            AttackAndDieParams parameterToUse = GetCurrentParameters(target);
            return ConfigGameplay.CalculateHitPower(attacker, target, parameterToUse.stat, parameterToUse.multiplier, parameterToUse.baseStatValue).power;
        }
    }
}
