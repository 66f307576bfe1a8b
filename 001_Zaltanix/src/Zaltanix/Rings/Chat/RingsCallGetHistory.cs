using System.Collections.Generic;
using Newtonsoft.Json;
using Zenject;
using zaltanix.coreserver;
using zaltanix.coreserver.calls;

namespace Zaltanix.Rings.Chat
{
	// Asks the server for the messages a chat room keeps (the newest last), to show on entering the room.
	public class RingsCallGetHistory : CallBase
	{
		[Inject]
		private CoreServerSettings settings;

		[JsonProperty]
		public List<string> chat_history = new List<string>();

		public RingsCallGetHistory()
		{
			command = "Chat/GetHistory";
		}

		public string channel
		{
			set { AddParameter("channel", value); }
		}

		public override void Call(System.Action<CallBase> actionOnOk = null, System.Action<CallBase> actionOnFail = null)
		{
			AddParameter("session", settings.session);
			base.Call(actionOnOk, actionOnFail);
		}

		public class Factory : CallCreator<RingsCallGetHistory>
		{
		}
	}
}
