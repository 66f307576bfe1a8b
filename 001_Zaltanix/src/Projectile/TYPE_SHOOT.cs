namespace Projectile
{
	public enum TYPE_SHOOT
	{
		NORMAL,
		DEFAULT_PARABOLIC,
		CURVE_PARABOLIC
	}
}
