using Newtonsoft.Json;
using zaltanix.corebase;
using zaltanix.corebase.user;
using Zenject;

namespace zaltanix.coreserver.calls.friends
{
	/// <summary>
	/// Declines the friend request of an inbox message, which is gone.
	/// </summary>
	public class CallCancel : CallBase
	{
		[Inject(Id = "localplayer")] public UserModel player;
		[Inject(Id = "localplayer")] public IGameDynamicModel dynamicData;

		[Inject]
		public CallCancel(CoreServerSettings settings)
		{
			command = "Friends/Cancel";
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

		public class Factory : CallCreator<CallCancel>
		{
		}
	}
}
