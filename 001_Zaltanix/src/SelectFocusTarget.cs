/*
 * Behavior-tree action that writes either the owner's focus or its provoker target into the shared
 * current target, depending on typeTarget.
 */
using Zaltanix.Rings.Base;
using Zaltanix.Rings.RingsCharacter;
using UnityEngine;
using Zenject;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("RINGS")]
[TaskDescription("Select the target")]
public class SelectFocusTarget : Action 
{
	public SharedRingsBattleAIController owner;
	public SharedRingsBattleCharacterController currentTarget;
	public ConfigAI.TYPE_TARGET_FOCUS typeTarget;

	public override TaskStatus OnUpdate ()
	{
		switch(typeTarget){
		case ConfigAI.TYPE_TARGET_FOCUS.FOCUS:
			if(owner.Value != null){
				currentTarget.Value = owner.Value.GetFocus();
				// Succeeds whatever target is returned, null included.
				return TaskStatus.Success;
			}
			else
				Debug.LogError("OWNER NULL");

			break;
		case ConfigAI.TYPE_TARGET_FOCUS.PROVOCATION:
			if(owner.Value != null){
				currentTarget.Value = owner.Value.GetProvokerTarget();
				return TaskStatus.Success;
			}
			else
				Debug.LogError("OWNER NULL");

			break;
		}

		// Reached for a null owner, or for any typeTarget other than FOCUS and PROVOCATION.
		return TaskStatus.Failure;
	}
}
