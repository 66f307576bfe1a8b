public static class ConfigAI
{
	// Whom the behaviour tree aims at: the enemy the player focused, or the one that provoked the character.
	public enum TYPE_TARGET_FOCUS
	{
		FOCUS,
		PROVOCATION
	}
}
