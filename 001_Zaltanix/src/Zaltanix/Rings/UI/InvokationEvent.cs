using Zaltanix.Messaging;

namespace Zaltanix.Rings.UI
{
	// A summon was launched (the tutorial waits for it).
	public struct InvokationEvent : IMessageBusEvent
	{
	}
}
