using Newtonsoft.Json;
using zaltanix.corebase.user;
using Zenject;

namespace zaltanix.coreserver.calls.user
{
	public class CallChangeAvatar : CallBase
	{
		[Inject(Id = "localplayer")] public UserModel player;

		[Inject]
		public CallChangeAvatar(CoreServerSettings settings)
		{
			command = "User/ChangeAvatar";
			AddParameter("session", settings.session);
		}

		[JsonIgnore]
		public string Avatar
		{
			set { AddParameter("avatar", value); }
		}
	}
}
