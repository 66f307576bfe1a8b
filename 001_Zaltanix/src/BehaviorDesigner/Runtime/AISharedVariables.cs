/*
 * Shared-variable wrappers that let a behavior tree hold a battle character controller or an AI
 * controller. Each implicit conversion wraps a raw controller in a new wrapper so it can be
 * assigned directly.
 */
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    public class SharedRingsBattleCharacterController : SharedVariable<Zaltanix.Rings.RingsCharacter.RingsBattleCharacterController>
    {
        public static implicit operator SharedRingsBattleCharacterController(Zaltanix.Rings.RingsCharacter.RingsBattleCharacterController value) { return new SharedRingsBattleCharacterController { Value = value }; }
    }

    public class SharedRingsBattleAIController : SharedVariable<Zaltanix.Rings.RingsCharacter.RingsBattleAIController>
    {
        public static implicit operator SharedRingsBattleAIController(Zaltanix.Rings.RingsCharacter.RingsBattleAIController value) { return new SharedRingsBattleAIController { Value = value }; }
    }
}
