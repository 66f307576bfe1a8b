using Newtonsoft.Json;
using zaltanix.corebase;
using zaltanix.corebase.user;
using Zenject;

namespace zaltanix.coreserver.calls.user
{
	/// <summary>
	/// Links a social network account to the player.
	/// </summary>
	public class CallUpdateLink : CallBase
	{
		[Inject(Id = "localplayer")] public UserModel player;
		[Inject(Id = "localplayer")] public IGameDynamicModel dynamicData;

		[Inject]
		public CallUpdateLink(CoreServerSettings settings)
		{
			command = "User/UpdateLink";
			AddParameter("session", settings.session);
		}

		[JsonIgnore]
		public string idUser
		{
			set { AddParameter("id_user", value); }
		}

		[JsonIgnore]
		public string id
		{
			set { AddParameter("social_id", value); }
		}

		[JsonIgnore]
		public string socialNetwork
		{
			set { AddParameter("social_network", value); }
		}
	}
}
