using Zaltanix.Messaging;

namespace zaltanix.corebase
{
	/// <summary>
	/// Sent when the client's data no longer agrees with the server's (an operation the client made locally failed on
	/// the server); the game restarts to take the server's data again.
	/// </summary>
	public class SyncErrorEvent : IMessageBusEvent
	{
		public SyncErrorEvent()
		{
		}

		public SyncErrorEvent(int errorCode)
		{
			ErrorCode = errorCode;
		}

		public int ErrorCode { get; private set; }
	}
}
