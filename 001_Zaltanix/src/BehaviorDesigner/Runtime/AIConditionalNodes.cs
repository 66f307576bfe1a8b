/*
 * Behavior-tree conditional tasks for a character's AI, plus shared-variable wrappers for a bool
 * and a skill model. Each task reads values bound through shared variables and turns one query
 * into Success or Failure. The main bound value is the owner's RingsBattleAIController, which the
 * controller stores in the tree itself. Skill readiness is read from the skill model directly.
 * Focus, provocation, team counts, owner requirements and damage precalculation are delegated to
 * the controller. No task keeps state of its own between updates.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using System.Collections.Generic;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Runtime
{
    public class NewSharedBool : SharedVariable<bool>
    {
        /// <summary>
        /// Lets a plain bool be assigned where a NewSharedBool is expected, by wrapping it in a new
        /// instance.
        /// </summary>
        public static implicit operator NewSharedBool(bool value) { return new NewSharedBool { Value = value }; }
    }
    public class SharedRingsSkillModel : SharedVariable<Zaltanix.Rings.Gameplay.Skill.RingsSkillModel>
    {
        /// <summary>
        /// Same implicit wrapping for a skill model, so a task or tree can assign the model
        /// directly.
        /// </summary>
        public static implicit operator SharedRingsSkillModel(Zaltanix.Rings.Gameplay.Skill.RingsSkillModel value) { return new SharedRingsSkillModel { Value = value }; }
    }
}
#region SOME
[TaskCategory("RINGS")]
[TaskDescription("Can character attack?")]
public class IsCurrentSkillReady : Conditional
{
    public SharedRingsSkillModel currentSkill;
    public SharedRingsBattleAIController owner;
    /// <summary>
    /// A player-controlled character fails on a blocked skill, while an NPC ignores the block.
    /// Either way the skill is ready only at a cooldown of exactly 0. Example: with a blocked skill
    /// at cooldown 0, an NPC succeeds but a local player's character fails. owner must be bound
    /// whenever currentSkill is, because its value is read without a null check.
    /// </summary>
    public override TaskStatus OnUpdate()
    {
        if( currentSkill.Value != null )
        {
            bool isNpc = owner.Value.IsNpcAI();
            bool isBlocked = currentSkill.Value.IsBlocked();

            if(isNpc == false && isBlocked )
            {
                return TaskStatus.Failure;
            }
            else if (currentSkill.Value.Cooldown == 0)
            {
                return TaskStatus.Success;
            }
            else
            {
                // A non-zero cooldown is only logged before falling through to Failure.
                Debug.Log("#BT# Coooldown: " + currentSkill.Value.Cooldown + " of " + currentSkill.Value.Id) ;
            }
        }
        else
        {
            // A missing skill is logged as an error and also yields Failure.
            Debug.LogError("#BT# currentSkill NULL ");
        }
        return TaskStatus.Failure;
    }
}
[TaskCategory("RINGS")]
[TaskDescription("Can character attack?")]
public class HaveFocusConditionalNode : Conditional
{
    public SharedRingsBattleAIController owner;
    public ConfigAI.TYPE_TARGET_FOCUS typeTarget;
    /// <summary>
    /// FOCUS succeeds only for a locally owned character while the battle has a focus target.
    /// PROVOCATION succeeds when the owner carries the PROVOKED buff and has a provoker. Any other
    /// enum value, or a null owner, gives Failure.
    /// </summary>
    public override TaskStatus OnUpdate()
    {
        switch(typeTarget)
        {
            case ConfigAI.TYPE_TARGET_FOCUS.FOCUS:
			if( owner.Value != null && owner.Value.ImLocal() && owner.Value.HaveFocus() ) {
                    return TaskStatus.Success;
                }
                break;
            case ConfigAI.TYPE_TARGET_FOCUS.PROVOCATION:
			if( owner.Value != null && owner.Value.HaveProvocation() ) {
                    return TaskStatus.Success;
                }
                break;
            }


            return TaskStatus.Failure;
    }
}

[TaskCategory("RINGS")]
[TaskDescription("Can character attack?")]
public class StatusBattleConditionalNode : Conditional
{
    public enum TYPE_CONDITION
    {
        MORE_FRIENDS_THAN_ENEMIES,
        MORE_ENEMIES_THAN_FRIENDS,
        COUNT_ENEMIES,
        COUNT_FRIENDS
    }
    public SharedRingsBattleAIController owner;
    public TYPE_CONDITION condition;
    public Zaltanix.Rings.RingsCharacter.TYPE_OPERATOR operationForCount;
    public int numForCount;
    /// <summary>
    /// The friend/enemy balance uses StatusBattleMoreEnemies, which counts a tie as more enemies.
    /// So with 2 against 2, MORE_ENEMIES_THAN_FRIENDS succeeds and MORE_FRIENDS_THAN_ENEMIES fails.
    /// </summary>
    public override TaskStatus OnUpdate()
    {
        if (owner.Value != null)
        {
            int count = 0;
            switch (condition)
            {
                case TYPE_CONDITION.MORE_FRIENDS_THAN_ENEMIES:
                case TYPE_CONDITION.MORE_ENEMIES_THAN_FRIENDS:
                    if( owner.Value.StatusBattleMoreEnemies() )
                    {
                        if(condition == TYPE_CONDITION.MORE_ENEMIES_THAN_FRIENDS)
                        {
                            return TaskStatus.Success;
                        }
                        else if(condition == TYPE_CONDITION.MORE_FRIENDS_THAN_ENEMIES )
                        {
                            return TaskStatus.Failure;
                        }
                    }
                    else
                    {
                        if(condition == TYPE_CONDITION.MORE_ENEMIES_THAN_FRIENDS)
                        {
                            return TaskStatus.Failure;
                        }
                        else if(condition == TYPE_CONDITION.MORE_FRIENDS_THAN_ENEMIES )
                        {
                            return TaskStatus.Success;
                        }
                    }
                    break;
                case TYPE_CONDITION.COUNT_ENEMIES:
                    // ENEMY_ALL and TEAM_ALL make the controller count the whole opposing side or
                    // the whole team.
                    count = owner.Value.StatusBattleCharsCount( Zaltanix.Rings.Gameplay.Effect.EffectTargetType.ENEMY_ALL );
                    break;
                    case TYPE_CONDITION.COUNT_FRIENDS:
                    count = owner.Value.StatusBattleCharsCount( Zaltanix.Rings.Gameplay.Effect.EffectTargetType.TEAM_ALL );
                    break;
            }

            // Count conditions compare the count with numForCount using operationForCount. For
            // example, 3 enemies with MORE and numForCount 2 gives Success. An operator outside
            // the four handled leaves the switch and fails.
            if( condition == TYPE_CONDITION.COUNT_FRIENDS || condition == TYPE_CONDITION.COUNT_ENEMIES )
            {
                switch(operationForCount)
                {
                    case Zaltanix.Rings.RingsCharacter.TYPE_OPERATOR.LESS:
                        if(count < numForCount){ return TaskStatus.Success; }
                        return TaskStatus.Failure;
                    case Zaltanix.Rings.RingsCharacter.TYPE_OPERATOR.MORE:
                        if( count > numForCount ){ return TaskStatus.Success; }
                        return TaskStatus.Failure;
                    case Zaltanix.Rings.RingsCharacter.TYPE_OPERATOR.LESS_OR_EQUAL:
                        if(count <= numForCount){ return TaskStatus.Success; }
                        return TaskStatus.Failure;
                    case Zaltanix.Rings.RingsCharacter.TYPE_OPERATOR.MORE_OR_EQUAL:
                        if(count >= numForCount){ return TaskStatus.Success; }
                        return TaskStatus.Failure;
                }
            }
        }
        else
        {
            Debug.LogError("OWNER NULL");
        }

        return TaskStatus.Failure;
    }
}

[TaskCategory("RINGS")]
[TaskDescription("Can character attack?")]
public class OwnerStatusConditionalNode : Conditional
{
    public SharedRingsBattleAIController owner;
    public List<Zaltanix.Rings.RingsCharacter.StatOperatorValue> stats;
    public Zaltanix.Rings.RingsCharacter.ELEMENT_TYPE especificElementType;
    public ConfigGameplay.ELEMENT_COMPARISION[] comparedIAm;
    public List<Zaltanix.Rings.RingsCharacter.BuffValue> buffsSelection;
    /// <summary>
    /// The buff, element, comparison and stat-percentage checks are all done by
    /// AcomplishRequirements. The owner's own element type is passed as the element that the
    /// comparison uses.
    /// </summary>
    public override TaskStatus OnUpdate()
    {
        if (owner.Value != null)
        {
            if (owner.Value.AcomplishRequirements(stats, especificElementType, comparedIAm, owner.Value.GetElementType(), buffsSelection))
            {
                return TaskStatus.Success;
            }
        }

        return TaskStatus.Failure;
    }
}

[TaskCategory("RINGS")]
[TaskDescription("Can character attack?")]
public class PrecalculateSkillConditionalNode : Conditional
{
    public SharedRingsBattleAIController owner;
    public SharedRingsBattleCharacterController target;
    public SharedRingsSkillModel currentSkill;

    public Zaltanix.Rings.RingsCharacter.StatOperatorValue stat;
    /// <summary>
    /// The hit is precalculated by the target's own AI controller using currentSkill. Success means
    /// the resulting remaining-life percentage satisfies stat's operator and percent. A null target
    /// fails without a log.
    /// </summary>
    public override TaskStatus OnUpdate()
    {
        if (target.Value != null)
        {
            if (target.Value.AIController.PrecalculateHit(target.Value, currentSkill.Value, stat))
            {
                return TaskStatus.Success;
            }
        }

        return TaskStatus.Failure;
    }
}
#endregion SOME
