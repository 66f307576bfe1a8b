using Newtonsoft.Json;
using Zenject;

namespace zaltanix.coreserver.calls
{
	/// <summary>
	/// Keeps a message the player wrote in a chat room, for the room's history.
	/// </summary>
	public class CallAddMessage : CallBase
	{
		[Inject]
		public CallAddMessage(CoreServerSettings settings)
		{
			command = "Chat/AddMessage";
			AddParameter("session", settings.session);
		}

		[JsonIgnore]
		public string channel
		{
			set { AddParameter("channel", value); }
		}

		[JsonIgnore]
		public string message
		{
			set { AddParameter("message", value); }
		}
	}
}
