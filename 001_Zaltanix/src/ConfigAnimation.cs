public static class ConfigAnimation
{
	// Visual a skill plays on its caster or on its targets.
	public enum ANIMATION_TYPE
	{
		NONE,
		ATTACK,
		LAUNCH_PROJECTILE,
		BOUNCE,
		BUFF,
		REVIVE,
		RECEIVE_ATTACK,
		RECEIVE_HEAL,
		DEAD
	}

	// Events an animation raises, from the animator clips or from its timed external events.
	public enum TYPE_EVENT
	{
		HIT,
		HIT_FAKE,
		PARTICLES_ON,
		PARTICLES_OFF,
		GAMEOBJECT_ON,
		GAMEOBJECT_OFF,
		PROJECTILE,
		PROJECTILE_FAKE,
		BOUNCE_PROJECTILE,
		AUDIO,
		ANIMATION,
		JUMP,
		FINISH
	}
}
