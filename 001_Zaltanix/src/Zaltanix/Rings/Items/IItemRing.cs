using System.Collections.Generic;
using zaltanix.corebase;
using Zaltanix.RPG.Stats;

namespace Zaltanix.Rings.Items
{
	public interface IItemRing
	{
		string Id { get; set; }

		string TemplateId { get; }

		int Level { get; }

		int Quantity { get; }

		ItemDynamicModel Data { get; }

		ItemType Type { get; }

		ItemCategory[] Categories { get; }

		bool IsStackable { get; }

		int StackSize { get; }

		string DescriptionKey { get; }

		string[] StatsModified { get; }

		string[] StatsModifiedValues { get; }

		IEnumerable<StatModifier> Modifiers { get; }
	}
}
