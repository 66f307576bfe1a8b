using Newtonsoft.Json;
using zaltanix.corebase;
using zaltanix.corebase.user;
using Zenject;

namespace zaltanix.coreserver.calls.inbox
{
	/// <summary>
	/// Deletes a message of the player's inbox.
	/// </summary>
	public class CallInBoxDelete : CallBase
	{
		[Inject(Id = "localplayer")] public UserModel player;
		[Inject(Id = "localplayer")] public IGameDynamicModel dynamicData;

		[Inject]
		public CallInBoxDelete(CoreServerSettings settings)
		{
			command = "InBox/Delete";
			AddParameter("session", settings.session);
		}

		[JsonIgnore]
		public string messageId
		{
			set { AddParameter("message_id", value); }
		}
	}
}
