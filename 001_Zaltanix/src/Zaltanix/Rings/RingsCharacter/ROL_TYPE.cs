namespace Zaltanix.Rings.RingsCharacter
{
	public enum ROL_TYPE
	{
		NONE,
		ROL_TANK,
		ROL_DAMAGE,
		ROL_HEALER,
		ROL_SUPPORT
	}
}
