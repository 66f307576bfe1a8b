/*
 * A message-bus event type that carries no data; only its type tells receivers what it means.
 */
using Zaltanix.Messaging;

namespace Zaltanix.Rings.Base
{
	public class EventRefreshWarehouses : IMessageBusEvent
	{
		public EventRefreshWarehouses()
		{
		}
	}
}
