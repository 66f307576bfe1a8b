using zaltanix.corebase;

namespace Zaltanix.Game.Warehouses
{
	public class ProgressWarehouse : DataWarehouse<Zaltanix.Core.Game.Base.Model.Progress.Progress>
	{
	}
}
