/*
 * Per-player merchant shop state: shop id, last refresh value and the ids of items already bought.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Zaltanix.Rings.Base.Merchant
{
	public class MerchantShopDynamicModel {
        public string id;
        public int last_refresh;

        /// <summary>
        /// Replace makes Json.NET build a new list instead of appending to the existing one.
        /// </summary>
        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public List<string> purchased_items = new List<string>();
	}
}
