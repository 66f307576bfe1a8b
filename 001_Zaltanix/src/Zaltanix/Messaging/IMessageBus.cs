using System;

namespace Zaltanix.Messaging
{
	public interface IMessageBus
	{
		void Subscribe<T>(Action<IMessageBusEvent> handler) where T : IMessageBusEvent;
		void UnSubscribe<T>(Action<IMessageBusEvent> handler) where T : IMessageBusEvent;
		void Notify(IMessageBusEvent busEvent);
		void Notify<T>(T busEvent) where T : IMessageBusEvent;
		void Notify<T>() where T : IMessageBusEvent, new();
	}
}
