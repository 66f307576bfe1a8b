namespace Zaltanix.Rings.Gameplay.Skill
{
	// REGULAR and NORMAL are both a hit that is not critical.
	public enum SkillResultIsCritical
	{
		REGULAR,
		NORMAL,
		CRITICAL
	}
}
