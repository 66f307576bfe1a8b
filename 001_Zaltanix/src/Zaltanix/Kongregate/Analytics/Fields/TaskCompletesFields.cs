namespace Zaltanix.Kongregate.Analytics.Fields
{
	// The field names of the TaskCompletes event (their default values are in TaskCompletes.GetProps).
	public enum TaskCompletesFields
	{
		task_id,
		task_type,
		task_description,
		hard_currency_change,
		soft_currency_change,
		resources_change
	}
}
