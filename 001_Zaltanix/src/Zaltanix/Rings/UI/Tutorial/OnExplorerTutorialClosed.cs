using Zaltanix.Messaging;

namespace Zaltanix.Rings.UI.Tutorial
{
	// The explorer's tutorial popup was closed.
	public struct OnExplorerTutorialClosed : IMessageBusEvent
	{
	}
}
