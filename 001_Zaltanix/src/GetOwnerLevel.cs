/*
 * Behavior-tree check that succeeds when the owner exists and GetComparedLevel, given the chosen
 * operator and value, returns true; otherwise it fails.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Rings.Gameplay.Skill;

[TaskCategory("RINGS")]
[TaskDescription("Set bool")]
public class GetOwnerLevel : Action 
{
	public SharedRingsBattleAIController owner;
	public TYPE_OPERATOR compare;
	public int value;

	public override TaskStatus OnUpdate ()
	{
		if(owner.Value != null && owner.Value.GetComparedLevel(compare, value))
			return TaskStatus.Success;
		else
			return TaskStatus.Failure;
	}
}
