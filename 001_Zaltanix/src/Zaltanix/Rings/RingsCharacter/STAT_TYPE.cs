namespace Zaltanix.Rings.RingsCharacter
{
	// The character stats the AI compares; each name is parsed into its RingsStatType.
	public enum STAT_TYPE
	{
		HP,
		ATK,
		DEF,
		INTE,
		AGI,
		MAG_DEF,
		CRIT,
		CRIT_DMG
	}
}
