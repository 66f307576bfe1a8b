using zaltanix.buildings;
using zaltanix.corebase;


namespace Zaltanix.Rings.Base.Warehouses
{
    /// <summary>
    /// Custom naive warehouse to manage initializarion of building model
    /// </summary>
    public class RingsBuildingsWarehouse : DataWarehouse<Building>
    {
        /// <summary>
        /// Buildings have no references to resolve, so every building counts as resolved.
        /// </summary>
        protected override bool ResolveReferences(Building model)
        {
            return true;
        }
    }
}  
