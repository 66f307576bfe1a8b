namespace Zaltanix.Rings.Gameplay.Skill
{
	public enum SkillResultApplyMode
	{
		ONCE
	}
}
