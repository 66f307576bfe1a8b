using System;
using Zaltanix.Messaging;

namespace Zaltanix.Kernel
{
	// The project-wide bus, for the systems that live across scenes.
	public interface IMessageBusGlobalSubscriber
	{
		void Subscribe<T>(Action<IMessageBusEvent> handler) where T : IMessageBusEvent;
		void UnSubscribe<T>(Action<IMessageBusEvent> handler) where T : IMessageBusEvent;
		void Notify(IMessageBusEvent busEvent);
		void Notify<T>(T busEvent) where T : IMessageBusEvent;
	}
}
