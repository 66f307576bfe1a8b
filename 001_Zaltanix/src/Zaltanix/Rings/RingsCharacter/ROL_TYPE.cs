namespace Zaltanix.Rings.RingsCharacter
{
	public enum ROL_TYPE
	{
		NONE
	}
}
