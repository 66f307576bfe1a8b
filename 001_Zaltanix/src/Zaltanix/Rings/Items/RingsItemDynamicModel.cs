/*
 * Adds nothing to the base item dynamic model beyond a public constructor.
 */
using UnityEngine;
using zaltanix.corebase;
using Zaltanix.RPG.Stats;
using Zaltanix.Lang;

namespace Zaltanix.Rings.Items
{
	public class RingsItemDynamicModel : zaltanix.corebase.ItemDynamicModel 
	{
		public RingsItemDynamicModel()
		{
			
		}
	}
}
