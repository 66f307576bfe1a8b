/*
 * Builds revive results for dead teammates or for the given targets. Each target gets its own
 * success roll at the level's probability and a permanent result carrying the revive value. A
 * follow-up skill is then queued if the model names one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using zaltanix.corebase;
using Zaltanix.RPG.Stats;
using Zaltanix.Rings.Battle;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Rings.Gameplay.Buff;
using Zaltanix.Rings.Gameplay.Skill;

namespace Zaltanix.Rings.Gameplay.Effect
{
	
	public class EffectControllerRevive : EffectController
	{
		
		public EffectControllerRevive(EffectModel _model, int _skillLevel, StatModifierFactory _statFactory)
			: base(_model, _skillLevel, _statFactory)
		{
			
		}
		
		
		public override List<SkillResultTarget> Execute(BattleManager battleManager, RingsBattleCharacterController effectOwner, EffectTarget skillEffectTarget, RingsSkillModel skillModel = null)
		{
			Debug.Log("#Effect# <color=yellow>-------- "+effectOwner.ID+"  EXECUTES EFFECTHEAL PERCENTAGE</color>");
			this.battleManager = battleManager;
			
			List<SkillResultTarget> r_Items = new List<SkillResultTarget>();
			
			// Probability entries are scaled by 100, so 0.25 becomes 25 before each roll.
			int index = Mathf.Clamp(level,0,model.Probability.Length-1);
			float probability = model.Probability[index] * 100f;
			
			float valueRevive;
			// The revive value always comes from the first parameter whatever the level; text that
			// fails to parse gives 0.
			Single.TryParse(model.Parameters[0], out valueRevive);
			
			List<RingsBattleCharacterController> targets = new List<RingsBattleCharacterController>();
			
			if(model.EffectTargetType == EffectTargetType.TEAM)
			{
				List<RingsBattleCharacterController> ourCharacters = battleManager.GetDeadCharactersForTeam(effectOwner.Owner.team.teamId,true);
				
				for(int i=0;i<ourCharacters.Count;i++)
				{
					// The cap counts list positions, not added targets, so with Target_count 2
					// only the first two entries are checked, even if one of them fails IsDead.
					if(i>= model.Target_count)
					{
						break;
					}
					
					if(ourCharacters[i].IsDead())
					{
						targets.Add(ourCharacters[i]);
					}
				}
			}
			else
			{
				targets = skillEffectTarget.GetCharacters();
			}
			
			SkillResultSuccess resultSuccess;
			
			foreach(RingsBattleCharacterController _character in targets)
			{
				resultSuccess = GetRandomResultSuccess(probability);
				
				SkillResultTarget srt =  new SkillResultTarget(model.EffectType,_character,valueRevive,true ,SkillResultPermanent.PERMANENT,model.Duration[Mathf.Clamp(level,0,model.Duration.Length-1)],0,0,0,resultSuccess,SkillResultIsCritical.REGULAR,SkillResultApplyMode.ONCE);
				
				r_Items.Add(srt);
			}
			
			EnqueueOnFinishSkillIfExists(effectOwner,model.SkillWhenFinish,skillEffectTarget,100f);
			
			return r_Items;
		}
	}
}
