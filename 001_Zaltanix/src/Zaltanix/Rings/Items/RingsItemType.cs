/*
 * Declares MEMORIES and RING as shared item type constants, each created as a plain ItemType.
 */
using UnityEngine;
using zaltanix.corebase;

namespace Zaltanix.Rings.Items
{
	internal class RingsItemType : ItemType
	{
		
		public RingsItemType(string name) : base(name){}
		
		
		public static readonly ItemType MEMORIES	= new ItemType("MEMORIES");
		public static readonly ItemType RING	= new ItemType("RING");
	}
}
