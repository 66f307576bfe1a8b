/*
 * Produces turn-progress results whose value is one multiplier worked out from the effect owner's
 * stats and shared by all targets that remain after CleanDeadCharacters. The constructor decides
 * the parameter form once: strings containing '%' go to the base parser, and plain numbers become
 * a fixed multiplier with the level's probability. Execute then rolls success per target with that
 * probability and queues any follow-up skill.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using zaltanix.corebase;
using Zaltanix.RPG.Stats;
using Zaltanix.Messaging;
using Zaltanix.Rings.Battle;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Rings.Gameplay.Buff;
using Zaltanix.Rings.Gameplay.Skill;


namespace Zaltanix.Rings.Gameplay.Effect
{
	public class EffectControllerTurnProgress : EffectController
	{
		
		
		IMessageBus messageBus;
		
		AttackAndDieParams parameters;
		
		public EffectControllerTurnProgress(EffectModel _model, int _skillLevel, StatModifierFactory _statFactory, IMessageBus _messageBus)
			: base(_model,_skillLevel,_statFactory)
		{
			messageBus = _messageBus;
			
			int level = Mathf.Clamp(this.level, 0,model.Parameters.Length-1);
			string rawParam = model.Parameters[level];
			// A plain string such as 0.3 becomes multiplier 0.3 with stat NONE, so GetMultiplier
			// returns it unchanged; a string that fails to parse gives 0.
			if(rawParam.Contains("%"))
			{
				parameters = ParseParameters(rawParam);
			}
			else
			{
				
				int index = Mathf.Clamp(level,0,model.Probability.Length-1);
				float probability = model.Probability[index] * 100f;
			
				float multiplier;
				Single.TryParse(rawParam, out multiplier);
			
				parameters = new AttackAndDieParams(probability,StatType.NONE,multiplier,string.Empty,ConfigGameplay.STATVALUETYPE.CURRENT,0,string.Empty);
			
			}
			
		}
		
		public override List<SkillResultTarget> Execute(BattleManager battleManager, RingsBattleCharacterController effectOwner, EffectTarget skillEffectTarget, RingsSkillModel skillModel = null)
		{
			Debug.Log("#Effect# <color=yellow>-------- "+effectOwner.ID+"  EXECUTES EFFECT TURN PROGRESS</color>");
			
			this.battleManager = battleManager;
			
			List<SkillResultTarget> r_Items = new List<SkillResultTarget>();
			
			

			List<RingsBattleCharacterController> targets = GetListOfTargets(skillEffectTarget, effectOwner.ID,battleManager,effectOwner.Owner.team.teamId);
			
			CleanDeadCharacters(ref targets);
			
			// Computed once from the owner, so every target receives the same value.
			float mult = GetMultiplier(effectOwner);
			
			foreach(RingsBattleCharacterController _character in targets)
			{
				SkillResultSuccess resultSuccess = GetRandomResultSuccess(parameters.probability);
				
				SkillResultTarget srt =  new SkillResultTarget(model.EffectType,_character,mult,false ,SkillResultPermanent.NOT_PERMANENT,0,0,0,0,resultSuccess,SkillResultIsCritical.REGULAR,SkillResultApplyMode.ONCE);
				
				r_Items.Add(srt);
				
				
			}
			
			EnqueueOnFinishSkillIfExists(effectOwner,model.SkillWhenFinish,skillEffectTarget,100f);
			
			return r_Items;
			
			
		}
		
		float GetMultiplier(RingsBattleCharacterController _owner)
		{
			// With no stat, the raw multiplier is returned without the clamp below.
			if(parameters.stat == StatType.NONE)
			{
				return parameters.multiplier;
			}
			
			float baseStatValue = _owner.GetStatBaseValue(parameters.stat);
			float statValue = _owner.GetStatValue(parameters.stat);
			float multiplier;
			// INVERSE scales by the missing share of the stat: base 200 and current 50 give 1 -
			// 0.25 = 0.75, and times multiplier 0.4 that gives 0.3.
			if(parameters.baseStatValue == ConfigGameplay.STATVALUETYPE.INVERSE)
			{
				multiplier = statValue / baseStatValue;
				multiplier = 1-multiplier;
				multiplier *= parameters.multiplier;
			}
			else if(parameters.baseStatValue == ConfigGameplay.STATVALUETYPE.BASE)
			{
				multiplier = baseStatValue * parameters.multiplier;
			}
			else if(parameters.baseStatValue == ConfigGameplay.STATVALUETYPE.CURRENT)
			{
				multiplier = statValue * parameters.multiplier;
			}
			else
			{
				multiplier = parameters.multiplier;
			}
			
			// Every stat-based result is limited to [-1, 1], so base 100 times multiplier 0.05 (5)
			// comes out as 1.
			multiplier = Mathf.Clamp(multiplier,-1f,1f);
			
			return multiplier;
		}
		
	}
}
