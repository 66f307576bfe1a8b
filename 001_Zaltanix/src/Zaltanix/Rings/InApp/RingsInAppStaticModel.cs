/*
 * Extends the in-app purchase template with display fields and a lookup of how much of a given
 * resource the purchase grants.
 */
using UnityEngine;
using zaltanix.corebase;

namespace Zaltanix.Rings.InApp
{
    public class RingsInAppStaticModel : InAppStaticModel
    {
        public string description = string.Empty;
        public InAppHighLightType highlight;
        public string icon;
        public string text_key;
        public bool enable_particles;

        public int GetAmountForResource(string resource)
        {
            // Only resource slots 0 to 2 are checked, in order, and the first match wins. A
            // resource found in none of them gives 0.
            if (GetResourceType(0) == resource)
                return GetResourceAmount(0);
            else if (GetResourceType(1) == resource)
                return GetResourceAmount(1);
            else if (GetResourceType(2) == resource)
                return GetResourceAmount(2);
            else
                return 0;
        }


    }
}
