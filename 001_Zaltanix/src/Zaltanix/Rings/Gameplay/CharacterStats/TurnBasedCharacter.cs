namespace Zaltanix.Rings.Gameplay.CharacterStats
{
	// A character that takes turns in a battle.
	public abstract class TurnBasedCharacter
	{
	}
}
