using Newtonsoft.Json;
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using Zenject;

namespace Zaltanix.Core.Game.Server.Calls.InApp.Sales
{
	/// <summary>
	/// Asks for the sales the player is offered now; the answer says whether there is none.
	/// </summary>
	public class CallRefreshSales : CallBase
	{
		[Inject(Id = "localplayer")] public UserModel player;
		[Inject(Id = "localplayer")] public IGameDynamicModel dynamicData;

		[JsonProperty]
		public bool noSales;

		[Inject]
		public CallRefreshSales(CoreServerSettings settings)
		{
			command = "Sales/Refresh";
			AddParameter("session", settings.session);
		}

		public class Factory : CallCreator<CallRefreshSales>
		{
		}
	}
}
