using zaltanix.corebase;
using Zaltanix.Frameworks.Statistics;

namespace Zaltanix.Game.Warehouses
{
	public class StatisticsWarehouse : DataWarehouse<Statistic>
	{
	}
}
