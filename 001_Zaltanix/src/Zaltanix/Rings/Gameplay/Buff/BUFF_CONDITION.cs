namespace Zaltanix.Rings.Gameplay.Buff
{
	// The buff an effect's caster (or, TARGET_*, its target) must have or lack for the effect's buff parameters to apply.
	public enum BUFF_CONDITION
	{
		NONE,
		HAVE,
		DONT_HAVE,
		HAVE_ANY,
		DONT_HAVE_ANY,
		TARGET_HAVE,
		TARGET_DONT_HAVE,
		TARGET_HAVE_ANY,
		TARGET_DONT_HAVE_ANY
	}
}
