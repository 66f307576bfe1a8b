using Zaltanix.Messaging;

namespace Zaltanix.Rings.UI
{
	// A summon menu was opened.
	public struct InvokationEventMenuOpen : IMessageBusEvent
	{
	}
}
