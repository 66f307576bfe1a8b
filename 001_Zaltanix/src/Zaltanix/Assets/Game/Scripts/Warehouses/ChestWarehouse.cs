using zaltanix.corebase;

namespace Zaltanix.Assets.Game.Scripts.Warehouses
{
	public class ChestWarehouse : DataWarehouse<ChestModel>
	{
	}
}
