/*
 * Behavior-tree action that carries out the owner's turn. PASS_TURN ends the turn, and THROW_SKILL
 * casts the shared current skill at the shared current target; both fail when the owner is
 * missing.
 */
using System.Collections.Generic;
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Rings.Gameplay.Skill;

[TaskCategory("RINGS")]
[TaskDescription("Set the current Skill by ID")]
public class GeneralRingsAction : Action 
{
	public enum TYPE_ACTION{
		THROW_SKILL,PASS_TURN
	}

	public SharedRingsBattleAIController owner;

	public SharedRingsBattleCharacterController currentTarget;

	public SharedRingsSkillModel currentSkill;

	public TYPE_ACTION action;

	public override TaskStatus OnUpdate ()
	{
		switch(action){
		case TYPE_ACTION.PASS_TURN:
			{
				if(owner.Value != null){
					owner.Value.PassTurn();
					return TaskStatus.Success;
				}
				break;
			}
		case TYPE_ACTION.THROW_SKILL:
			{
				if(owner.Value != null){
					if(currentTarget.Value == null){
						Debug.LogError("TARGET NULL");
						return TaskStatus.Failure;
					}
					
					// ThrowSkill takes a list, so the single chosen target is wrapped in a
					// one-element list.
					var _targets = new List<RingsBattleCharacterController>();
					_targets.Add(currentTarget.Value);
					owner.Value.ThrowSkill(currentSkill.Value, _targets);
					return TaskStatus.Success;
				}else
					Debug.LogError("OWNER NULL");

				break;
			}
		}

		// Reached when the owner is null for either action, or when action holds a value not
		// handled above.
		return TaskStatus.Failure;
	}
}
