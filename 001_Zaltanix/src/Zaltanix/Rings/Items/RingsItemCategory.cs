/*
 * Declares three shared category constants, SLOT, MEMORIES and RING, each created as a plain
 * ItemCategory.
 */
using UnityEngine;
using zaltanix.corebase;
using Zaltanix.Lang;

namespace Zaltanix.Rings.Items
{
	public class RingsItemCategory : ItemCategory
	{
		public RingsItemCategory(string name) : base(name){}
		
		public static readonly ItemCategory SLOT		= new ItemCategory("SLOT");
		public static readonly ItemCategory MEMORIES 	= new ItemCategory("MEMORIES");
		public static readonly ItemCategory RING 		= new ItemCategory("RING");
	}
}
