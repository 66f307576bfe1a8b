namespace Zaltanix.Rings.Gameplay.Skill
{
	// What makes a passive skill go off; NONE is an active skill, chosen in the character's turn.
	public enum SkillTriggerType
	{
		NONE,
		BATTLE_START,
		TURN,
		HIT,
		HIT_FAIL,
		CRITICAL,
		REC_HIT,
		REC_HIT_FAIL,
		REC_CRITICAL,
		STUNNED,
		DEAD,
		TEAM_DEAD,
		ENEMY_DEAD
	}
}
