using System.Collections.Generic;

namespace Zaltanix.RPG.Stats
{
	// A change of one stat. Applied to a stat it changes the stat's values; a temporary modifier remembers what it
	// changed on each stat so that UnApplyFrom gives it back, a permanent one (a hit, a heal, a revive) stays.
	public abstract class StatModifier
	{
		public static readonly StatModifier NullModifier = new StatModifierAdd(StatType.NONE, string.Empty, 0, false, EStatValueType.BASIC_TYPE);

		protected StatType statType;
		protected string name;
		protected float value;
		protected bool permanent;
		protected EStatValueType valueType;

		private Dictionary<IStat, float[]> applied = new Dictionary<IStat, float[]>();

		protected StatModifier(StatType statType, string name, float value, bool permanent, EStatValueType valueType)
		{
			this.statType = statType;
			this.name = name;
			this.value = value;
			this.permanent = permanent;
			this.valueType = valueType;
		}

		public StatType type
		{
			get { return statType; }
		}

		public float GetValue()
		{
			return value;
		}

		public bool IsNull()
		{
			return this == NullModifier;
		}

		public void ApplyTo(IStat stat)
		{
			if (stat == null || IsNull())
			{
				return;
			}

			float amount = GetAmount(stat);
			float baseAmount = valueType == EStatValueType.BASE ? amount : 0;
			float currentAmount = stat.ChangeValue(baseAmount, amount);

			if (!permanent)
			{
				float[] changes;
				if (!applied.TryGetValue(stat, out changes))
				{
					changes = new float[2];
					applied.Add(stat, changes);
				}
				changes[0] += baseAmount;
				changes[1] += currentAmount;
			}
		}

		public void UnApplyFrom(IStat stat)
		{
			float[] changes;
			if (stat == null || !applied.TryGetValue(stat, out changes))
			{
				return;
			}

			applied.Remove(stat);
			stat.ChangeValue(-changes[0], -changes[1]);
		}

		// How much this modifier changes the given stat.
		protected abstract float GetAmount(IStat stat);

		public override string ToString()
		{
			return name + " " + statType + " " + value;
		}
	}
}
