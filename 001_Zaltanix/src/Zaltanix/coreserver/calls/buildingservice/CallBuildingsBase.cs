using Newtonsoft.Json;
using zaltanix.corebase;
using zaltanix.corebase.user;
using Zenject;

namespace zaltanix.coreserver.calls.buildingservice
{
	/// <summary>
	/// A call of the building service: it names the building and the time the client made the operation at; the
	/// answer is the player's resources and buildings after it.
	/// </summary>
	public class CallBuildingsBase : CallBase
	{
		[Inject(Id = "localplayer")] public UserModel player;
		[Inject(Id = "localplayer")] public IGameDynamicModel dynamicData;

		[Inject]
		protected CoreServerSettings serverSettings;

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

		[Inject]
		private void AddSession()
		{
			AddParameter("session", serverSettings.session);
		}
	}
}
