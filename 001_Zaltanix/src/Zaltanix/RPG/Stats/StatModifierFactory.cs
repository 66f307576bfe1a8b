using System.Globalization;
using UnityEngine;

namespace Zaltanix.RPG.Stats
{
	// The Mult modifiers take a fraction (0.25 = +25%, 1 = 100%); Parse reads a text such as "10" or "10%".
	public class StatModifierFactory
	{
		public StatModifier CreateAddModifier(StatType type, string name, float value, bool permanent = false, EStatValueType valueType = EStatValueType.BASIC_TYPE)
		{
			return new StatModifierAdd(type, name, value, permanent, valueType);
		}

		public StatModifier CreateSubModifier(StatType type, string name, float value, bool permanent = false, EStatValueType valueType = EStatValueType.BASIC_TYPE)
		{
			return new StatModifierAdd(type, name, -value, permanent, valueType);
		}

		public StatModifier CreateMultModifier(StatType type, string name, float value, bool permanent = false, EStatValueType valueType = EStatValueType.BASIC_TYPE)
		{
			return new PercentageStatModifier(type, name, value * 100f, permanent, valueType);
		}

		public StatModifier CreateSubMultModifier(StatType type, string name, float value, bool permanent = false, EStatValueType valueType = EStatValueType.BASIC_TYPE)
		{
			return new PercentageStatModifier(type, name, -value * 100f, permanent, valueType);
		}

		// A value ending in % (or any value when percentage is set) gives a PercentageStatModifier of that many percent.
		public StatModifier Parse(string value, StatType type, bool permanent, bool percentage, EStatValueType valueType)
		{
			string text = value == null ? string.Empty : value.Trim();
			if (text.EndsWith("%"))
			{
				percentage = true;
				text = text.Substring(0, text.Length - 1).Trim();
			}

			float number;
			if (!float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
			{
				Debug.LogError("#StatModifierFactory# can't read the value '" + value + "' for the stat " + type);
				number = 0;
			}

			if (percentage)
			{
				return new PercentageStatModifier(type, type.ToString(), number, permanent, valueType);
			}
			return new StatModifierAdd(type, type.ToString(), number, permanent, valueType);
		}
	}
}
