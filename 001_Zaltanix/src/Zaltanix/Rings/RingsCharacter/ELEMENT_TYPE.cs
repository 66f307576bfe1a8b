namespace Zaltanix.Rings.RingsCharacter
{
	// The five elements first: their values index the element filters of the character lists.
	public enum ELEMENT_TYPE
	{
		NATURE,
		WATER,
		FIRE,
		LIGHT,
		DARKNESS,
		NONE
	}
}
