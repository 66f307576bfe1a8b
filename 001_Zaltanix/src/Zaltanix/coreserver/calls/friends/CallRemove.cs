using Newtonsoft.Json;
using zaltanix.corebase;
using zaltanix.corebase.user;
using Zenject;

namespace zaltanix.coreserver.calls.friends
{
	/// <summary>
	/// Removes friends, by nick.
	/// </summary>
	public class CallRemove : CallBase
	{
		[Inject(Id = "localplayer")] public UserModel player;
		[Inject(Id = "localplayer")] public IGameDynamicModel dynamicData;

		[Inject]
		public CallRemove(CoreServerSettings settings)
		{
			command = "Friends/Remove";
			AddParameter("session", settings.session);
		}

		[JsonIgnore]
		public string[] nicks
		{
			set { AddParameter("nicks", value); }
		}

		public class Factory : CallCreator<CallRemove>
		{
		}
	}
}
