using UnityEngine;
using zaltanix.corebase;
using zaltanix.api.entity;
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
