/*
 * Works as a check even though it derives from Action: it succeeds when the shared bool equals
 * value, fails otherwise, and changes nothing.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Rings.Gameplay.Skill;

[TaskCategory("RINGS")]
[TaskDescription("Set bool")]
public class GetBoolVar : Action 
{
	public NewSharedBool boolean;
	public bool value;

	public override TaskStatus OnUpdate ()
	{
		if(boolean.Value == value)
			return TaskStatus.Success;
		else
			return TaskStatus.Failure;
	}
}
