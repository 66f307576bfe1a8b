using zaltanix.corebase;
using zaltanix.corebase.user;
using Zenject;

namespace zaltanix.coreserver.calls.friends
{
	/// <summary>
	/// Asks for the player's friends (their level, avatar and last connection) and the players suggested as friends.
	/// </summary>
	public class CallRefresh : CallBase
	{
		[Inject(Id = "localplayer")] public UserModel player;
		[Inject(Id = "localplayer")] public IGameDynamicModel dynamicData;

		[Inject]
		public CallRefresh(CoreServerSettings settings)
		{
			command = "Friends/Refresh";
			AddParameter("session", settings.session);
		}

		public class Factory : CallCreator<CallRefresh>
		{
		}
	}
}
