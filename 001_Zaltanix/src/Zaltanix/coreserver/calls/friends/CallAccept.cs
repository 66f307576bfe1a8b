using Newtonsoft.Json;
using zaltanix.corebase;
using zaltanix.corebase.user;
using Zenject;

namespace zaltanix.coreserver.calls.friends
{
	/// <summary>
	/// Accepts the friend request of an inbox message: both players become friends and the message is gone.
	/// </summary>
	public class CallAccept : CallBase
	{
		[Inject(Id = "localplayer")] public UserModel player;
		[Inject(Id = "localplayer")] public IGameDynamicModel dynamicData;

		[Inject]
		public CallAccept(CoreServerSettings settings)
		{
			command = "Friends/Accept";
			AddParameter("session", settings.session);
		}

		[JsonIgnore]
		public string nick
		{
			set { AddParameter("nick", value); }
		}

		[JsonIgnore]
		public string messageId
		{
			set { AddParameter("message_id", value); }
		}

		public class Factory : CallCreator<CallAccept>
		{
		}
	}
}
