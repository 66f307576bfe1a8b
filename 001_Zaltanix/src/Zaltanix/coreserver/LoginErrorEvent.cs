using zaltanix.coreserver.calls;
using Zaltanix.Messaging;

namespace zaltanix.coreserver
{
	/// <summary>
	/// Sent on the global bus when the login failed: the login call as it ended and its error code.
	/// </summary>
	public class LoginErrorEvent : IMessageBusEvent
	{
		public LoginErrorEvent(CallBase result, int errorCode)
		{
			this.result = result;
			this.errorCode = errorCode;
		}

		public CallBase result { get; private set; }

		public int errorCode { get; private set; }
	}
}
