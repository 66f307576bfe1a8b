/*
 * Bus message that carries the id of the character being invoked.
 */
using UnityEngine;
using Zaltanix.Messaging;

public struct OnInvocationEvent : IMessageBusEvent {
        public string characterId;
        public OnInvocationEvent (string characterId) {
                this.characterId = characterId;
        }
}
