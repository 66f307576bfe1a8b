/*
 * Bus message that hands subscribers the controller of the character that died.
 */
using UnityEngine;
using Zaltanix.Rings.RingsCharacter;

namespace Zaltanix.Messaging {

	public struct MessageCharacterDead : IMessageBusEvent
	{		
		public RingsBattleCharacterController character;

        public MessageCharacterDead(RingsBattleCharacterController character) {
			this.character = character;
		}
	}
}
