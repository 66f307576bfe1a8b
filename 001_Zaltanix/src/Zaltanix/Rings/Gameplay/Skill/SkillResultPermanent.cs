namespace Zaltanix.Rings.Gameplay.Skill
{
	public enum SkillResultPermanent
	{
		NOT_PERMANENT,
		PERMANENT
	}
}
