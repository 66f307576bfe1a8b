using System.Collections.Generic;

namespace Zaltanix.RPG.Stats
{
	// The stats of one character, one per StatType; a modifier goes to the stat of its type (and is ignored when
	// there is none). A missing stat is read as Stat.NullStat.
	public class StatsCollection
	{
		private Dictionary<StatType, IStat> stats = new Dictionary<StatType, IStat>();

		public StatsCollection(params IStat[] stats)
		{
			AddStats(stats);
		}

		public void AddStats(params IStat[] newStats)
		{
			foreach (IStat stat in newStats)
			{
				stats[stat.Type] = stat;
			}
		}

		public void Clear()
		{
			stats.Clear();
		}

		public bool HasStat(StatType type)
		{
			return type != null && stats.ContainsKey(type);
		}

		public IStat GetStat(StatType type)
		{
			IStat stat;
			if (type != null && stats.TryGetValue(type, out stat))
			{
				return stat;
			}
			return Stat.NullStat;
		}

		public void AddModifier(StatModifier modifier)
		{
			if (modifier != null && HasStat(modifier.type))
			{
				modifier.ApplyTo(stats[modifier.type]);
			}
		}

		public void AddModifierList(List<StatModifier> modifiers)
		{
			foreach (StatModifier modifier in modifiers)
			{
				AddModifier(modifier);
			}
		}

		public void RemoveModifier(StatModifier modifier)
		{
			if (modifier != null && HasStat(modifier.type))
			{
				modifier.UnApplyFrom(stats[modifier.type]);
			}
		}
	}
}
