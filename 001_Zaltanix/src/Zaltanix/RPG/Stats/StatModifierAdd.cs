namespace Zaltanix.RPG.Stats
{
	// Adds its value to the stat (a negative value takes it away).
	public class StatModifierAdd : StatModifier
	{
		public StatModifierAdd(StatType statType, string name, float value, bool permanent, EStatValueType valueType)
			: base(statType, name, value, permanent, valueType)
		{
		}

		protected override float GetAmount(IStat stat)
		{
			return value;
		}
	}
}
