using zaltanix.corebase;
using zaltanix.corebase.user;
using Zenject;

namespace zaltanix.coreserver.calls.quests
{
	/// <summary>
	/// Renews the player's quest groups whose time has run out (the daily quests).
	/// </summary>
	public class CallQuestsRefresh : CallBase
	{
		[Inject(Id = "localplayer")] public UserModel player;
		[Inject(Id = "localplayer")] public IGameDynamicModel dynamicData;

		[Inject]
		public CallQuestsRefresh(CoreServerSettings settings)
		{
			command = "Quests/Refresh";
			AddParameter("session", settings.session);
		}
	}
}
