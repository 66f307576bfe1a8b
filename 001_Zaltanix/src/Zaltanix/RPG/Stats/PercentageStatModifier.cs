namespace Zaltanix.RPG.Stats
{
	// Adds value percent of the stat (10 = 10%, -100 takes it all away); which value of the stat the percentage
	// is taken of is told by its EStatValueType.
	public class PercentageStatModifier : StatModifier
	{
		public PercentageStatModifier(StatType statType, string name, float value, bool permanent, EStatValueType valueType)
			: base(statType, name, value, permanent, valueType)
		{
		}

		protected override float GetAmount(IStat stat)
		{
			bool ofCurrent = valueType == EStatValueType.CURRENT || (valueType == EStatValueType.BASIC_TYPE && !permanent);
			float reference = ofCurrent ? stat.GetCurrentValue() : stat.GetBaseValue();
			return reference * value / 100f;
		}
	}
}
