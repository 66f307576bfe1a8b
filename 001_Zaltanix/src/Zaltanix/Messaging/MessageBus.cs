using System;
using System.Collections.Generic;
using UnityEngine;
using Zaltanix.Kernel;

namespace Zaltanix.Messaging
{
	// Delivers each event to the handlers subscribed to its type. A scene's bus is a child of the project's bus: an
	// event notified on either reaches the subscribers of both, and the scene's subscriptions end with the scene.
	public class MessageBus : IMessageBus, IMessageBusGlobalSubscriber, IDisposable
	{
		private readonly Dictionary<Type, List<Action<IMessageBusEvent>>> handlers = new Dictionary<Type, List<Action<IMessageBusEvent>>>();
		private readonly List<MessageBus> children = new List<MessageBus>();
		private readonly MessageBus parent;

		public MessageBus()
		{
		}

		public MessageBus(MessageBus parent)
		{
			this.parent = parent;
			parent.children.Add(this);
		}

		public void Subscribe<T>(Action<IMessageBusEvent> handler) where T : IMessageBusEvent
		{
			List<Action<IMessageBusEvent>> list;
			if (!handlers.TryGetValue(typeof(T), out list))
				handlers[typeof(T)] = list = new List<Action<IMessageBusEvent>>();
			list.Add(handler);
		}

		public void UnSubscribe<T>(Action<IMessageBusEvent> handler) where T : IMessageBusEvent
		{
			List<Action<IMessageBusEvent>> list;
			if (handlers.TryGetValue(typeof(T), out list))
				list.Remove(handler);
		}

		public void Notify<T>(T busEvent) where T : IMessageBusEvent
		{
			Notify((IMessageBusEvent)busEvent);
		}

		public void Notify<T>() where T : IMessageBusEvent, new()
		{
			Notify(new T());
		}

		public void Notify(IMessageBusEvent busEvent)
		{
			MessageBus root = this;
			while (root.parent != null)
				root = root.parent;
			root.Deliver(busEvent);
		}

		private void Deliver(IMessageBusEvent busEvent)
		{
			List<Action<IMessageBusEvent>> list;
			if (handlers.TryGetValue(busEvent.GetType(), out list))
			{
				foreach (Action<IMessageBusEvent> handler in list.ToArray())
				{
					try
					{
						handler(busEvent);
					}
					catch (Exception e)
					{
						Debug.LogException(e);
					}
				}
			}
			foreach (MessageBus child in children.ToArray())
				child.Deliver(busEvent);
		}

		public void Dispose()
		{
			handlers.Clear();
			if (parent != null)
				parent.children.Remove(this);
		}
	}
}
