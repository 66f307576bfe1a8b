namespace Zaltanix.Rings.Battle
{
	public enum BattleType
	{
		CAMPAIGN,
		ARENA
	}
}
