using zaltanix.corebase;
using zaltanix.corebase.user;
using Zenject;

namespace zaltanix.coreserver.calls.inbox
{
	/// <summary>
	/// Asks for the messages of the player's inbox.
	/// </summary>
	public class CallInBoxRefresh : CallBase
	{
		[Inject(Id = "localplayer")] public UserModel player;
		[Inject(Id = "localplayer")] public IGameDynamicModel dynamicData;

		[Inject]
		public CallInBoxRefresh(CoreServerSettings settings)
		{
			command = "InBox/Refresh";
			AddParameter("session", settings.session);
		}
	}
}
