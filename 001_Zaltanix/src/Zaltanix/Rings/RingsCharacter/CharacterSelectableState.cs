namespace Zaltanix.Rings.RingsCharacter
{
	public enum CharacterSelectableState
	{
		NOT_SELECTABLE,
		SELECTABLE
	}
}
