using Zaltanix.Messaging;

namespace Zaltanix.Rings.UI
{
	// The team being chosen is no longer complete.
	public struct NotFullSelected : IMessageBusEvent
	{
	}
}
