using Newtonsoft.Json;
using zaltanix.corebase;
using zaltanix.corebase.user;
using Zenject;

namespace zaltanix.coreserver.calls.friends
{
	/// <summary>
	/// Sends today's gift to a friend, by nick: the friend gets it in the inbox.
	/// </summary>
	public class CallSendGift : CallBase
	{
		[Inject(Id = "localplayer")] public UserModel player;
		[Inject(Id = "localplayer")] public IGameDynamicModel dynamicData;

		[Inject]
		public CallSendGift(CoreServerSettings settings)
		{
			command = "Friends/SendGift";
			AddParameter("session", settings.session);
		}

		[JsonIgnore]
		public string nick
		{
			set { AddParameter("nick", value); }
		}

		public class Factory : CallCreator<CallSendGift>
		{
		}
	}
}
