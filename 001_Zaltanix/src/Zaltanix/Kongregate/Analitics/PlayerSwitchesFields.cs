namespace Zaltanix.Kongregate.Analitics
{
	// The field names of the PlayerSwitches event (their default values are in PlayerSwitches.GetProps).
	public enum PlayerSwitchesFields
	{
		old_player_id,
		old_server_player_id
	}
}
