/*
 * Bus message that names the character granted an extra turn.
 */
using UnityEngine;

namespace Zaltanix.Messaging
{
    public struct MessageEventExtraTurn : IMessageBusEvent
    {
        public string characterId;

        public MessageEventExtraTurn(string characterId)
	{
		this.characterId = characterId;
	}
    }
}
