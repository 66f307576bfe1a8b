/*
 * Grants extra-turn results: after CleanDeadCharacters runs on the target list, each remaining
 * target rolls success at the level's probability and gets a one-time, non-permanent result of
 * value 1 with zero duration. A follow-up skill is queued afterwards if the model names one.
 */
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
	public class EffectControllerTurnExtra : EffectController
	{
		
		IMessageBus messageBus;
		
		public EffectControllerTurnExtra(EffectModel _model, int _skillLevel, StatModifierFactory _statFactory, IMessageBus _messageBus)
			:base(_model,_skillLevel,_statFactory)
		{
			messageBus = _messageBus;
		}
		
		
		
		public override List<SkillResultTarget> Execute(BattleManager battleManager, RingsBattleCharacterController effectOwner, EffectTarget skillEffectTarget, RingsSkillModel skillModel = null)
		{
			Debug.Log("#Effect# <color=yellow>-------- "+effectOwner.ID+"  EXECUTES EFFECT TURN EXTRA</color>");
			
			this.battleManager = battleManager;
			
			List<SkillResultTarget> r_Items = new List<SkillResultTarget>();
			
			// The level is clamped into the probability table, and the chosen entry is multiplied
			// by 100, so 0.5 becomes 50.
			int index = Mathf.Clamp(level,0,model.Probability.Length-1);
			float probability = model.Probability[index] * 100f;
			
			List<RingsBattleCharacterController> targets = GetListOfTargets(skillEffectTarget, effectOwner.ID,battleManager,effectOwner.Owner.team.teamId);
			
			// CleanDeadCharacters receives targets by ref, so it may replace the list that the
			// loop below walks.
			CleanDeadCharacters(ref targets);
			
			foreach(RingsBattleCharacterController _character in targets)
			{
				SkillResultSuccess resultSuccess = GetRandomResultSuccess(probability);
				
				SkillResultTarget srt =  new SkillResultTarget(model.EffectType,_character,1f,false ,SkillResultPermanent.NOT_PERMANENT,0,0,0,0,resultSuccess,SkillResultIsCritical.REGULAR,SkillResultApplyMode.ONCE);
				
				r_Items.Add(srt);
				
				
			}
			
			EnqueueOnFinishSkillIfExists(effectOwner,model.SkillWhenFinish,skillEffectTarget,100f);
			
			return r_Items;
		}
	}
}
