namespace Zaltanix.Rings.RPG.TurnManager
{
	// Whose character is acting: the local player's team or the enemy's.
	public enum TeamTurn
	{
		OWN,
		ENEMY
	}
}
