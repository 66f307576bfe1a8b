using Zaltanix.Messaging;

namespace zaltanix.coreserver.calls
{
	/// <summary>
	/// Sent on the global bus each time a call ends well: its answer may have changed the player's data.
	/// </summary>
	public class OnCallBaseOk : IMessageBusEvent
	{
		public OnCallBaseOk(CallBase call)
		{
			this.call = call;
		}

		public CallBase call { get; private set; }
	}
}
