using Zaltanix.Messaging;

namespace Zaltanix.Rings.UI
{
	// The end-of-battle menu was shown.
	public struct EndBattleEvent : IMessageBusEvent
	{
	}
}
