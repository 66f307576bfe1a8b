using zaltanix.corebase;
using zaltanix.corebase.user;
using Zenject;

namespace zaltanix.coreserver.calls.user
{
	/// <summary>
	/// Asks for all the player's characters.
	/// </summary>
	public class CallUserAllCharacters : CallBase
	{
		[Inject(Id = "localplayer")] public UserModel player;
		[Inject(Id = "localplayer")] public IGameDynamicModel dynamicData;

		[Inject]
		public CallUserAllCharacters(CoreServerSettings settings)
		{
			command = "User/AllCharacters";
			AddParameter("session", settings.session);
		}

		public class Factory : CallCreator<CallUserAllCharacters>
		{
		}
	}
}
