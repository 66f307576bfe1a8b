namespace Zaltanix.Rings.RingsCharacter
{
	public enum TYPE_CONDITIONAL
	{
		HAVE,
		DONT_HAVE
	}
}
