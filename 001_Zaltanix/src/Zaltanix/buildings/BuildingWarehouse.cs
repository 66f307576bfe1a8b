using zaltanix.corebase;

namespace zaltanix.buildings
{
	public class BuildingWarehouse : DataWarehouse<Building>
	{
	}
}
