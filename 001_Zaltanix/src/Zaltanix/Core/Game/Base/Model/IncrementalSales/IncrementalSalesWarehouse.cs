using zaltanix.corebase;

namespace Zaltanix.Core.Game.Base.Model.IncrementalSales
{
	public class IncrementalSalesWarehouse : DataWarehouse<IIncrementalSale>
	{
	}
}
