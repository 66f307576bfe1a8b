/*
 * Behavior-tree condition that asks the target's AI controller whether the target meets the
 * configured stat, element, comparison and buff requirements.
 */
using System.Collections.Generic;
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.RingsCharacter;

[TaskCategory("RINGS")]
[TaskDescription("Can character attack?")]
public class CharacterStatusConditionalNode : Conditional 
{
	public SharedRingsBattleAIController owner;
	public SharedRingsBattleCharacterController target;
	public List<StatOperatorValue> stats;
	public ELEMENT_TYPE especificElementType;
	public ConfigGameplay.ELEMENT_COMPARISION[] comparedIAm;
	public List<BuffValue> buffsSelection;

	public override TaskStatus OnUpdate ()
	{
		// The owner's element type is passed in for the element comparison, so owner must be set
		// whenever target is set; a null target fails before that call is made.
		if(target.Value != null && target.Value.AIController.AcomplishRequirements(stats, especificElementType, comparedIAm, owner.Value.GetElementType(), buffsSelection))
			return TaskStatus.Success;
		else
			return TaskStatus.Failure;
	}
}
