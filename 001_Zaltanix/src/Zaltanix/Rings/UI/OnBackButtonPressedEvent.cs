using Zaltanix.Messaging;

namespace Zaltanix.Rings.UI
{
	// The device's back button was pressed.
	public struct OnBackButtonPressedEvent : IMessageBusEvent
	{
	}
}
