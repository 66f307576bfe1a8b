using Zaltanix.Messaging;

namespace Zaltanix.Kernel
{
	// The project-wide bus, for the systems that live across scenes; it is an IMessageBus too (RingsBattleCharacterControllerFactory hands it on as one).
	public interface IMessageBusGlobalSubscriber : IMessageBus
	{
	}
}
