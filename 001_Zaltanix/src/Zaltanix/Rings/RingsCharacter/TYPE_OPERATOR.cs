namespace Zaltanix.Rings.RingsCharacter
{
	public enum TYPE_OPERATOR
	{
		LESS,
		LESS_OR_EQUAL,
		MORE,
		MORE_OR_EQUAL
	}
}
