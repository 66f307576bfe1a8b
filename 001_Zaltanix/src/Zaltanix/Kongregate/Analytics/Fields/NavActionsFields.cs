namespace Zaltanix.Kongregate.Analytics.Fields
{
	// The field names of the NavActions event (their default values are in NavActions.GetProps).
	public enum NavActionsFields
	{
		nav_element_name,
		sub_nav_element_name,
		origin,
		result
	}
}
