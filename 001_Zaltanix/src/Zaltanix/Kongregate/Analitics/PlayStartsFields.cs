namespace Zaltanix.Kongregate.Analitics
{
	// The field names of the PlayStarts event (their default values are in PlayStarts.GetProps).
	public enum PlayStartsFields
	{
		play_id,
		mode,
		defender_id,
		pve_energy_used,
		pvp_energy_used,
		map_name,
		mission_number,
		mastery_number,
		is_revenge,
		is_pvp
	}
}
