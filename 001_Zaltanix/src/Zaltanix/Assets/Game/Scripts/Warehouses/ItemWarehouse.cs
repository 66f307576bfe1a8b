using zaltanix.corebase;

namespace Zaltanix.Assets.Game.Scripts.Warehouses
{
	public class ItemWarehouse : DataWarehouse<Item>
	{
	}
}
