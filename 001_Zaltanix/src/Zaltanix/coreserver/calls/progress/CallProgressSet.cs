using Newtonsoft.Json;
using zaltanix.corebase;
using zaltanix.corebase.user;
using Zenject;

namespace zaltanix.coreserver.calls.progress
{
	/// <summary>
	/// Sets the level the player has reached in a progress (a chapter, the tower, a tutorial).
	/// </summary>
	public class CallProgressSet : CallBase
	{
		[Inject(Id = "localplayer")] public UserModel player;
		[Inject(Id = "localplayer")] public IGameDynamicModel dynamicData;

		[Inject]
		public CallProgressSet(CoreServerSettings settings)
		{
			command = "Progress/Set";
			AddParameter("session", settings.session);
		}

		[JsonIgnore]
		public string chapter
		{
			set { AddParameter("chapter", value); }
		}

		[JsonIgnore]
		public int currentLevel
		{
			set { AddParameter("current_level", value.ToString()); }
		}
	}
}
