using Newtonsoft.Json;
using zaltanix.corebase;
using zaltanix.corebase.user;
using Zenject;

namespace zaltanix.coreserver.calls.inapp
{
	/// <summary>
	/// Buys an in-game pack: a resource paid with another one, as the pack's static model says.
	/// </summary>
	public class CallInGame : CallBase
	{
		[Inject(Id = "localplayer")] public UserModel player;
		[Inject(Id = "localplayer")] public IGameDynamicModel dynamicData;

		[Inject]
		public CallInGame(CoreServerSettings settings)
		{
			command = "InGame/Purchase";
			AddParameter("session", settings.session);
		}

		[JsonIgnore]
		public string inGame
		{
			set { AddParameter("in_game", value); }
		}
	}
}
