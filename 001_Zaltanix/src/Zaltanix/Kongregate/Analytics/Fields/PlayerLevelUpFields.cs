namespace Zaltanix.Kongregate.Analytics.Fields
{
	// The field names of the PlayerLevelUp event (their default values are in PlayerLevelUp.GetProps).
	public enum PlayerLevelUpFields
	{
		new_level
	}
}
