/*
 * Behavior-tree action that always succeeds after writing value into the shared bool through
 * SetValue.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Rings.Gameplay.Skill;

[TaskCategory("RINGS")]
[TaskDescription("Set bool")]
public class SetBoolVar : Action 
{
	public NewSharedBool boolean;
	public bool value;

	public override TaskStatus OnUpdate ()
	{
		boolean.SetValue(value);
		return TaskStatus.Success;
	}
}
