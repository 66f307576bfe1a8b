using Newtonsoft.Json;
using zaltanix.corebase;
using zaltanix.corebase.user;
using Zenject;

namespace zaltanix.coreserver.calls.friends
{
	/// <summary>
	/// Asks a player, by nick, to be the player's friend: the other player gets a friend request in the inbox.
	/// </summary>
	public class CallInvite : CallBase
	{
		[Inject(Id = "localplayer")] public UserModel player;
		[Inject(Id = "localplayer")] public IGameDynamicModel dynamicData;

		[Inject]
		public CallInvite(CoreServerSettings settings)
		{
			command = "Friends/Invite";
			AddParameter("session", settings.session);
		}

		[JsonIgnore]
		public string nick
		{
			set { AddParameter("nick", value); }
		}

		public class Factory : CallCreator<CallInvite>
		{
		}
	}
}
