using System.ComponentModel;

namespace Zaltanix.Rings.Config
{
	// Description() gives the resource's id in the player's resources.
	public enum RESOURCE_TYPE
	{
		NONE,
		[Description("gold")]
		GOLD,
		[Description("gems")]
		GEMS,
		[Description("energy")]
		ENERGY,
		[Description("tech")]
		TECH,
		[Description("arena_tickets")]
		ARENA_TICKETS,
		[Description("arena_points")]
		ARENA_POINTS,
		[Description("basic_runes")]
		BASIC_RUNES,
		[Description("basic_runes_ld")]
		BASIC_RUNES_LD,
		[Description("premium_runes")]
		PREMIUM_RUNES,
		[Description("premium_runes_ld")]
		PREMIUM_RUNES_LD,
		[Description("boss_runes_1")]
		BOSS_RUNES_1,
		[Description("boss_runes_2")]
		BOSS_RUNES_2,
		[Description("boss_runes_3")]
		BOSS_RUNES_3,
		[Description("boss_runes_4")]
		BOSS_RUNES_4,
		[Description("prestige")]
		PRESTIGE
	}
}
