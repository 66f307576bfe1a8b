using Newtonsoft.Json;
using zaltanix.corebase;
using zaltanix.corebase.user;
using Zenject;

namespace zaltanix.coreserver.calls
{
	/// <summary>
	/// Evolves a character to its evolution target, paid with its evolution resources and items.
	/// </summary>
	public class CallCharacterEvolve : CallBase
	{
		[Inject(Id = "localplayer")] public UserModel player;
		[Inject(Id = "localplayer")] public IGameDynamicModel dynamicData;

		[Inject]
		public CallCharacterEvolve(CoreServerSettings settings)
		{
			command = "CharacterService/Evolve";
			AddParameter("session", settings.session);
		}

		[JsonIgnore]
		public string Id
		{
			set { AddParameter("id", value); }
		}

		[JsonIgnore]
		public int Time
		{
			set { AddParameter("time", value.ToString()); }
		}
	}
}
