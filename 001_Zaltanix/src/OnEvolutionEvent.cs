/*
 * Bus message that carries the id of an evolved character.
 */
using UnityEngine;
using Zaltanix.Messaging;

public struct OnEvolutionEvent : IMessageBusEvent {
	public string characterId;
	public OnEvolutionEvent (string characterId) { this.characterId = characterId; }
}
