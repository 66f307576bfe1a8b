using Newtonsoft.Json;
using zaltanix.corebase.user;
using Zenject;

namespace zaltanix.coreserver.calls.user
{
	public class CallChangeNick : CallBase
	{
		[Inject(Id = "localplayer")] public UserModel player;

		[Inject]
		public CallChangeNick(CoreServerSettings settings)
		{
			command = "User/ChangeNick";
			AddParameter("session", settings.session);
		}

		[JsonIgnore]
		public string Nick
		{
			set { AddParameter("nick", value); }
		}
	}
}
