using Newtonsoft.Json;
using zaltanix.corebase;
using zaltanix.corebase.user;
using Zenject;

namespace zaltanix.coreserver.calls.quests
{
	/// <summary>
	/// Claims the reward of a completed quest of a quest group.
	/// </summary>
	public class CallQuestsClaim : CallBase
	{
		[Inject(Id = "localplayer")] public UserModel player;
		[Inject(Id = "localplayer")] public IGameDynamicModel dynamicData;

		[Inject]
		public CallQuestsClaim(CoreServerSettings settings)
		{
			command = "Quests/Claim";
			AddParameter("session", settings.session);
		}

		[JsonIgnore]
		public string questGroupId
		{
			set { AddParameter("quest_group", value); }
		}

		[JsonIgnore]
		public string questId
		{
			set { AddParameter("quest", value); }
		}
	}
}
