namespace Zaltanix.Rings.Gameplay.Buff
{
	public enum BuffType
	{
		BUFF,
		DEBUFF
	}
}
