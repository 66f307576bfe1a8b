namespace Zaltanix.Rings.RingsCharacter
{
	// The listed buffs, or any buff, or any debuff.
	public enum TYPE_BUFF_SELECTION
	{
		SELECTION,
		ANY_BUFF,
		ANY_DEBUFF
	}
}
