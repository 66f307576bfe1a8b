namespace Zaltanix.Kongregate.Analitics
{
	// The field names of the PlayEnds event (their default values are in PlayEnds.GetProps).
	public enum PlayEndsFields
	{
		play_id,
		mode,
		defender_id,
		pve_energy_used,
		pvp_energy_used,
		map_name,
		mission_number,
		mastery_number,
		mission_attempt_count,
		is_revenge,
		is_pvp,
		length_ms,
		pause_time_ms,
		end_type,
		min_frame_rate,
		avg_frame_rate,
		leaderboard_change,
		defender_leaderboard_change,
		hard_currency_change,
		soft_currency_change,
		resources_change,
		player_loadout
	}
}
