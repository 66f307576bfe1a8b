using Zaltanix.Messaging;

namespace zaltanix.game.remotepush
{
	// Asks for the device's remote push token.
	public struct EventRequestToken : IMessageBusEvent
	{
	}
}
