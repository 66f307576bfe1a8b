namespace Zaltanix.Kongregate.Analytics.Fields
{
	// The field names of the SocialActions event (their default values are in SocialActions.GetProps).
	public enum SocialActionsFields
	{
		social_network,
		action_type,
		action_detail
	}
}
