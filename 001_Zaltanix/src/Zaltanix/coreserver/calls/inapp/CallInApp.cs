using Newtonsoft.Json;
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.coreserver.calls.gachas;
using Zenject;

namespace zaltanix.coreserver.calls.inapp
{
	/// <summary>
	/// Has the server check the store's receipt of an in-app purchase and give its contents, which the answer lists.
	/// </summary>
	public class CallInApp : CallBase
	{
		[Inject(Id = "localplayer")] public UserModel player;
		[Inject(Id = "localplayer")] public IGameDynamicModel dynamicData;

		public GachaPrizesModel[] prizes = new GachaPrizesModel[0];

		[Inject]
		public CallInApp(CoreServerSettings settings)
		{
			command = "InApp/Purchase";
			AddParameter("session", settings.session);
		}

		[JsonIgnore]
		public string inApp
		{
			set { AddParameter("in_app", value); }
		}

		[JsonIgnore]
		public string receipt
		{
			set { AddParameter("receipt", value); }
		}

		[JsonIgnore]
		public string key
		{
			set { AddParameter("key", value); }
		}
	}
}
