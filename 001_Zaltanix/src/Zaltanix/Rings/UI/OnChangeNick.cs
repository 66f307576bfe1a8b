using Zaltanix.Messaging;

namespace Zaltanix.Rings.UI
{
	// The player changed the nick.
	public struct OnChangeNick : IMessageBusEvent
	{
	}
}
