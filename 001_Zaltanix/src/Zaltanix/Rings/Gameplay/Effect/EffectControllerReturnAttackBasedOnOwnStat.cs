/*
 * Implements an effect that checks whether the owner's stat plus the incoming damage reaches a set
 * percentage of that stat's base value. When it does, the incoming damage is added to the owner's
 * base HP and subtracted from each target's, and an attack result scaled from the owner's current
 * stat is added. The constructor reads the level's parameter string once and splits it into the
 * watched stat, its threshold percent and the attack parameters. Execute then checks the condition
 * and builds the results, or removes the skill's cooldown when the condition fails.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using zaltanix.corebase;
using Zaltanix.Lang;
using Zaltanix.RPG.Stats;
using Zaltanix.Rings.RPG;
using Zaltanix.Rings.Battle;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Rings.Gameplay.Buff;
using Zaltanix.Rings.Gameplay.Skill;

namespace Zaltanix.Rings.Gameplay.Effect
{
	public class EffectControllerReturnAttackBasedOnOwnStat : EffectController
	{
		Zaltanix.RPG.Stats.StatType stat;
		float percentStat;
		AttackAndDieParams firstParameters;
		RingsSkillModel skillModel;
		
		public EffectControllerReturnAttackBasedOnOwnStat(EffectModel _model, int _skillLevel, StatModifierFactory _statFactory)
			: base(_model, _skillLevel, _statFactory)
		{
			// Clamping keeps the index valid: a level of 5 with three parameter strings reads
			// Parameters[2], and a negative level reads Parameters[0].
			int level = Mathf.Clamp(this.level,0,model.Parameters.Length-1);
			string rawParam = model.Parameters[level];
			
			SetBothParameters(rawParam);
		}
		
		AttackAndDieParams parameters
		{
			set
			{
				firstParameters = value;
			}
		}
		
		
		private void SetBothParameters(string rawParam)
		{
			// The string must contain '&' and its first part must contain '%', or the [1] indexes
			// are out of range; the part before '&' is name%percent, and the part after it goes to
			// ParseParameters.
			string[] arrayParam = rawParam.Split('&');
			string firstPart = arrayParam[0];
			string secondPart = arrayParam[1];
			
			firstParameters = ParseParameters(secondPart);
			stat = StatType.NONE;
			
			string[] arrayStat = firstPart.Split('%');
			string statName = arrayStat[0];
			stat = EnumBaseType.Parse<StatType, RingsStatType>(statName);
			// A percent that fails to parse leaves percentStat at 0, which makes the threshold 0.
			Single.TryParse(arrayStat[1], out percentStat);
			
		}
		
		AttackAndDieParams GetCurrentParameters()
		{
			return firstParameters;
		}
		
		/// <summary>
		/// Compares the stat's current value plus the damage against the base value times
		/// |percentStat|/100, e.g. base 200 and percent 50 give a threshold of 100, so current 70
		/// with damage 40 (110) passes.
		/// </summary>
		bool AcomplishCondition(RingsBattleCharacterController _target, float _damage)
		{
			float percent = Mathf.Abs(percentStat) / 100f;
			
			
			float currentDr = _target.GetStatValue(stat);
			float baseStatDr = _target.GetStatBaseValue(stat);
			float baseStatDrPercentaged = baseStatDr * percent;
			
			float currentDrWithDamage = currentDr + _damage; 
			
			bool acomplish = currentDrWithDamage >= baseStatDrPercentaged;
			
			return acomplish;
		}
		
		protected override AttackAndDieParams ParseParameters(string rawParam)
		{
			return base.ParseParameters(rawParam);
		}
		
		
		public override List<SkillResultTarget> Execute(BattleManager battleManager, RingsBattleCharacterController effectOwner, EffectTarget skillEffectTarget, RingsSkillModel skillModel = null)
		{
			this.skillModel = skillModel;
			this.battleManager = battleManager;
			
			List<SkillResultTarget> r_Items = new List<SkillResultTarget>();
			
			Debug.Log("#Effect# <color=yellow>-------- "+effectOwner.view.name+"  EXECUTES EFFECT ATTACK AND DIE</color>");
			
			List<RingsBattleCharacterController> targets = GetListOfTargets(skillEffectTarget, effectOwner.ID, battleManager,effectOwner.Owner.team.teamId);
			
			int count = 0;
			
			RingsBattleCharacterController target = skillEffectTarget.GeOwnerCharacter();
			AttackAndDieParams currentParameters = GetCurrentParameters();
			
			bool acomplishCondition = AcomplishCondition(effectOwner,skillEffectTarget.damage);
			
			if(acomplishCondition)
			{
				SkillResultSuccess resultSuccess = GetRandomResultSuccess(1f);
			
				// The owner's modifier adds the damage; statMod is then replaced by a negative one
				// that every target shares.
				StatModifier statMod = statFactory.CreateAddModifier(StatType.HP,string.Empty,skillEffectTarget.damage,true,EStatValueType.BASE);
				effectOwner.ApplyStatModifier(statMod);
				
				statMod = statFactory.CreateAddModifier(StatType.HP,string.Empty,-skillEffectTarget.damage,true,EStatValueType.BASE);
				
				foreach(RingsBattleCharacterController rbcctrl in targets)
				{
					rbcctrl.ApplyStatModifier(statMod);
				
					SkillResultTarget srt =  new SkillResultTarget(model.EffectType,effectOwner,0,false,SkillResultPermanent.PERMANENT,model.Duration[Mathf.Clamp(level,0,model.Duration.Length-1)],0,0,0,resultSuccess,SkillResultIsCritical.REGULAR,SkillResultApplyMode.ONCE,statMod);
					
					r_Items.Add(srt);
				}
				
				float dmg = GetDamage(effectOwner,currentParameters);
				
				SkillResultTarget srtattack =  new SkillResultTarget(model.EffectType,effectOwner,-dmg,false,SkillResultPermanent.NOT_PERMANENT,model.Duration[Mathf.Clamp(level,0,model.Duration.Length-1)],0,0,0,resultSuccess,SkillResultIsCritical.REGULAR,SkillResultApplyMode.ONCE,null);
					
					r_Items.Add(srtattack);
			}
			else
			{
				// On a failed condition no results are returned, and the skill's cooldown is
				// removed when a skill model was passed.
				if(skillModel!=null)
				{
					skillModel.RemoveCooldown();
				}
			}
			
			return r_Items;
		}
		
		/// <summary>
		/// Returns the owner's current stat value times |multiplier|, e.g. 120 with multiplier -0.5
		/// gives 60, recorded in the attack result as -60.
		/// </summary>
		float GetDamage(RingsBattleCharacterController _target,AttackAndDieParams _params)
		{
			float percent = Mathf.Abs(_params.multiplier);
			
			float currentDr = _target.GetStatValue(stat);
			return currentDr*percent;
		}
	}
}
