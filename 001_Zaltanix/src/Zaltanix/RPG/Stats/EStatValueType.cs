namespace Zaltanix.RPG.Stats
{
	// What a modifier works on.
	// BASE: the base value (and the current value with it); a percentage is taken of the base value.
	// FLAT: the current value; a percentage is taken of the base value.
	// CURRENT: the current value; a percentage is taken of the current value.
	// BASIC_TYPE (the default): the current value; a percentage is taken of the current value while the modifier
	// is temporary, and of the base value when it is permanent (a heal, a poison tick, a revive).
	public enum EStatValueType
	{
		BASIC_TYPE,
		BASE,
		FLAT,
		CURRENT
	}
}
