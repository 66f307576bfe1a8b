/*
 * Merchant shop definition: refresh interval, refresh resource and price, and lists describing the
 * offered items, their amounts, resources and prices.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Zaltanix.Rings.Base.Merchant
{
	public class MerchantShopStaticModel {
        public string id;
        public int minutes_to_refresh;
        public string resource_refresh;
        public int refresh_price;    

        /// <summary>
        /// Each list starts empty, so it is not null unless null is assigned to it.
        /// </summary>
        public List<string> item_ids = new List<string>();
        public List<string> item_type = new List<string>();
        public List<string> item_data = new List<string>();
        public List<int> amount = new List<int>();
        public List<string> resource = new List<string>();
        public List<int> price = new List<int>();

	}
}
