/*
 * Data holder pairing a special loot identifier with its amount.
 */
using UnityEngine;

namespace Zaltanix.Rings.Tower
{
	public class TowerSpecialPrizes
	{
	    public string special_loot;
		public int special_amount;
	}
	
}
