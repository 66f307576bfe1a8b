using Newtonsoft.Json;
using zaltanix.corebase;
using zaltanix.corebase.user;
using Zenject;

namespace zaltanix.coreserver.calls.inventoryService
{
	/// <summary>
	/// Moves the item in an inventory slot to another slot (of the same inventory or another); an item already there
	/// takes the place the first one left.
	/// </summary>
	public class CallMove : CallBase
	{
		[Inject(Id = "localplayer")] public UserModel player;
		[Inject(Id = "localplayer")] public IGameDynamicModel dynamicData;

		[Inject]
		public CallMove(CoreServerSettings settings)
		{
			command = "InventoryService/Move";
			AddParameter("session", settings.session);
		}

		[JsonIgnore]
		public int Time
		{
			set { AddParameter("time", value.ToString()); }
		}

		[JsonIgnore]
		public string SourceInventory
		{
			set { AddParameter("source_inventory", value); }
		}

		[JsonIgnore]
		public int SourcePosition
		{
			set { AddParameter("source_position", value.ToString()); }
		}

		[JsonIgnore]
		public string TargetInventory
		{
			set { AddParameter("target_inventory", value); }
		}

		[JsonIgnore]
		public int TargetPosition
		{
			set { AddParameter("target_position", value.ToString()); }
		}
	}
}
