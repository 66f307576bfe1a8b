using zaltanix.corebase;
using zaltanix.corebase.user;
using Zenject;

namespace zaltanix.coreserver.calls.inventoryService
{
	/// <summary>
	/// Removes an item from the player's inventories.
	/// </summary>
	public class CallRemove : CallBase
	{
		[Inject(Id = "localplayer")] public UserModel player;
		[Inject(Id = "localplayer")] public IGameDynamicModel dynamicData;

		[Inject]
		public CallRemove(CoreServerSettings settings)
		{
			command = "InventoryService/Remove";
			AddParameter("session", settings.session);
		}
	}
}
