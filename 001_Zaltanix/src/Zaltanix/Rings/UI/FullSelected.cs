using Zaltanix.Messaging;

namespace Zaltanix.Rings.UI
{
	// The team being chosen is complete.
	public struct FullSelected : IMessageBusEvent
	{
	}
}
