/*
 * Behavior-tree action that always succeeds after copying the inspector string id_Skill into the
 * shared SKILL_ID variable, which SetCurrentSkill can then resolve.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Rings.Gameplay.Skill;

[TaskCategory("RINGS")]
[TaskDescription("Set the current Skill by ID")]
public class SetSkillID : Action 
{
	public SharedString SKILL_ID;
	public string id_Skill;

	public override TaskStatus OnUpdate ()
	{
		SKILL_ID.Value = id_Skill;
		return TaskStatus.Success;
	}
}
