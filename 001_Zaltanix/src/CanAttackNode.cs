/*
 * Behavior-tree condition that succeeds only when the shared owner controller is set and its
 * CanAttack returns true.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("RINGS")]
[TaskDescription("Can character attack?")]
public class CanAttackNode : Conditional 
{
	public SharedRingsBattleAIController owner;

	public override TaskStatus OnUpdate ()
	{
		if(owner.Value != null && owner.Value.CanAttack())
			return TaskStatus.Success;
		else
			return TaskStatus.Failure;
	}
}
