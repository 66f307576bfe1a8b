/*
 * Behavior-tree action that resolves the skill ID held in the shared string through the owner's
 * GetSkillById and stores the found skill in the shared current skill. It fails with a logged
 * error when the owner is null, the ID is null or empty, or the owner has no such skill.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Rings.Gameplay.Skill;

[TaskCategory("RINGS")]
[TaskDescription("Set the current Skill by ID")]
public class SetCurrentSkill : Action 
{
	public SharedRingsBattleAIController owner;
	public SharedRingsSkillModel currentSkill;
	public SharedString skillID;

	public override TaskStatus OnUpdate ()
	{
		if(owner.Value != null){
			if(!string.IsNullOrEmpty(skillID.Value)){
				var _skill = owner.Value.GetSkillById(skillID.Value);
				if(_skill != null){
					currentSkill.Value = _skill;
					return TaskStatus.Success;
				}else
					Debug.LogError("No posee la skill: " + skillID.Value);
			}else
				Debug.LogError("El personaje actual ha seleccionado una skill con ID null");
		}else
			Debug.LogError("OWNER NULL ");

		return TaskStatus.Failure;
	}
}
