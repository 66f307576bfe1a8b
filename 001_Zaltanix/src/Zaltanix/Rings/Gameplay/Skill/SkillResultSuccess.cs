namespace Zaltanix.Rings.Gameplay.Skill
{
	public enum SkillResultSuccess
	{
		SUCCESS,
		FAILED
	}
}
