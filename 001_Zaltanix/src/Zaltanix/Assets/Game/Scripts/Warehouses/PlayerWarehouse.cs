using zaltanix.corebase;

namespace Zaltanix.Assets.Game.Scripts.Warehouses
{
	public class PlayerWarehouse : DataWarehouse<Player>
	{
	}
}
