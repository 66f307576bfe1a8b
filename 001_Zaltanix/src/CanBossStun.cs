/*
 * Behavior-tree action that reads or writes the owner's canBirdBossStun flag. SET stores value and
 * succeeds, and GET succeeds only when the flag equals value.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Rings.Gameplay.Skill;

[TaskCategory("RINGS")]
[TaskDescription("CanBossStun")]
public class CanBossStun : Action 
{
	public enum TYPE_ACTION_STUN{
		GET,SET
	}
	public SharedRingsBattleAIController owner;
	public TYPE_ACTION_STUN action;
	public bool value;

	public override TaskStatus OnUpdate ()
	{
		if(owner.Value != null){
			switch(action){
				case TYPE_ACTION_STUN.GET:
				{
					if(owner.Value.canBirdBossStun == value)
						return TaskStatus.Success;
								
					break;
				}
				case TYPE_ACTION_STUN.SET:
				{
					owner.Value.canBirdBossStun = value;
					return TaskStatus.Success;
				}
			}
		}else
			Debug.LogError("OWNER NULL");

		// Reached on a GET mismatch, or when the owner is null (which is also logged).
		return TaskStatus.Failure;
	}
}
