using Zaltanix.Messaging;

namespace zaltanix.coreserver
{
	/// <summary>
	/// Sent on the global bus when the player has logged in to the game server and the player's data has come.
	/// </summary>
	public class LoginOkEvent : IMessageBusEvent
	{
		public LoginOkEvent()
		{
		}
	}
}
