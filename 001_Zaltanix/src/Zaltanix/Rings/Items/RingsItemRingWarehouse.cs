/*
 * Warehouse of ItemRing models whose reference resolution always reports success without any
 * lookup.
 */
using zaltanix.corebase;
using Zaltanix.Kernel;
using Zaltanix.Lang;
using Zaltanix.Messaging;

namespace Zaltanix.Rings.Items
{
    public class RingsItemRingWarehouse : DataWarehouse<ItemRing>
    {
        protected override bool ResolveReferences(ItemRing model)
        {
            return true;
        }
    }
}
