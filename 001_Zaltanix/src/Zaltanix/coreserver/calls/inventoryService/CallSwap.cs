using zaltanix.corebase;
using zaltanix.corebase.user;
using Zenject;

namespace zaltanix.coreserver.calls.inventoryService
{
	/// <summary>
	/// Swaps the items of two inventory slots.
	/// </summary>
	public class CallSwap : CallBase
	{
		[Inject(Id = "localplayer")] public UserModel player;
		[Inject(Id = "localplayer")] public IGameDynamicModel dynamicData;

		[Inject]
		public CallSwap(CoreServerSettings settings)
		{
			command = "InventoryService/Swap";
			AddParameter("session", settings.session);
		}
	}
}
