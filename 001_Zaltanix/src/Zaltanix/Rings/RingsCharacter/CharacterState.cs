namespace Zaltanix.Rings.RingsCharacter
{
	// DEAD_IN_CURRENT_SKILL: its HP reached zero during the skill being shown; it is killed when the skill ends.
	public enum CharacterState
	{
		ALIVE,
		DEAD_IN_CURRENT_SKILL,
		DEAD
	}
}
