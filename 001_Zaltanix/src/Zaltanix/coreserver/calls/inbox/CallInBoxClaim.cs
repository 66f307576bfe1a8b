using System.Collections.Generic;
using Newtonsoft.Json;
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.coreserver.calls.gachas;
using Zenject;

namespace zaltanix.coreserver.calls.inbox
{
	/// <summary>
	/// Claims the rewards of an inbox message, which is gone; the answer has the prizes given.
	/// </summary>
	public class CallInBoxClaim : CallBase
	{
		[Inject(Id = "localplayer")] public UserModel player;
		[Inject(Id = "localplayer")] public IGameDynamicModel dynamicData;

		[JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
		public List<GachaPrizesModel> prizes = new List<GachaPrizesModel>();

		[Inject]
		public CallInBoxClaim(CoreServerSettings settings)
		{
			command = "InBox/Claim";
			AddParameter("session", settings.session);
		}

		[JsonIgnore]
		public string messageId
		{
			set { AddParameter("message_id", value); }
		}
	}
}
