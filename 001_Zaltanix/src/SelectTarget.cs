/*
 * Behavior-tree action that asks the owner to pick a target by effect target type, element filter,
 * element comparisons and stat rules, and stores the result in the shared current target.
 */
using System.Collections.Generic;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Rings.Gameplay.Effect;
using UnityEngine;
using Zenject;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("RINGS")]
[TaskDescription("Select the target")]
public class SelectTarget : Action 
{
	public SharedRingsBattleAIController owner;
	public SharedRingsBattleCharacterController currentTarget;
	public EffectTargetType typeTarget;
	public ELEMENT_TYPE especificElementType;
	public ConfigGameplay.ELEMENT_COMPARISION[] comparedIAm;
	public List<StatOperator> statsConfig;

	public override TaskStatus OnUpdate ()
	{
		if(owner.Value != null){
			currentTarget.Value = owner.Value.SelectTarget(typeTarget, especificElementType, comparedIAm, statsConfig);
			// Succeeds whatever SelectTarget returns, null included; GeneralRingsAction fails on a
			// null target.
			return TaskStatus.Success;
		}
		else
			Debug.LogError("OWNER NULL");

		return TaskStatus.Failure;
	}
}
