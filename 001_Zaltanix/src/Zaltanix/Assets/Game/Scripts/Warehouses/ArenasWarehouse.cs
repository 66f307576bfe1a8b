using zaltanix.corebase;
using Zaltanix.Core.Game.Arenas;

namespace Zaltanix.Assets.Game.Scripts.Warehouses
{
	public class ArenasWarehouse : DataWarehouse<Arena>
	{
	}
}
