/*
 * Extends item dynamic data with an integer position field.
 */
using zaltanix.corebase;
using Newtonsoft.Json;

namespace Zaltanix.Rings.Items
{
    public class ItemRingDynamicModel : ItemDynamicModel
    {
        public int position;
    }
}
