using Zaltanix.Messaging;

namespace Zaltanix.Rings.UI
{
	// A character that is not locked was selected.
	public struct NotLockedSelected : IMessageBusEvent
	{
	}
}
