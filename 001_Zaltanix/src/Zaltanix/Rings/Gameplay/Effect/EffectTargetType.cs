namespace Zaltanix.Rings.Gameplay.Effect
{
	// Whom an effect reaches: one chosen target (ENEMY, TEAM, CUSTOM), all, one at random, or those of an element.
	// SELF (and ME, for the AI) is the effect's owner; OWN is what an effect with no target type reads.
	public enum EffectTargetType
	{
		OWN,
		SELF,
		ME,
		CUSTOM,
		ENEMY,
		ENEMY_ALL,
		ENEMY_RND,
		ENEMY_ELEMENT,
		ENEMY_ELEMENT_ALL,
		TEAM,
		TEAM_ALL,
		TEAM_RND,
		TEAM_ELEMENT,
		TEAM_ELEMENT_ALL
	}
}
