using Newtonsoft.Json;
using zaltanix.corebase;
using zaltanix.corebase.user;
using Zenject;

namespace zaltanix.coreserver.calls.user
{
	/// <summary>
	/// Logs in as the player of that id (a new player when the id is empty); the answer is the session, the player's
	/// account and the player's data.
	/// </summary>
	public class CallUserLogin : CallBase
	{
		[Inject(Id = "localplayer")] public UserModel player;
		[Inject(Id = "localplayer")] public IGameDynamicModel dynamicData;

		[JsonProperty]
		public string session;

		public CallUserLogin()
		{
			command = "User/Login";
		}

		[JsonIgnore]
		public string IdUser
		{
			set { AddParameter("id_user", value); }
		}

		[JsonIgnore]
		public string CountryCode
		{
			set { AddParameter("country_code", value); }
		}
	}
}
