namespace Zaltanix.Core.Analytics
{
	// A resource (currency) gained or spent: how much of which, and on what item of what kind.
	public class ResourceEvent : AnalyticsEvent
	{
		public enum EType
		{
			Addition,
			Substraction,
			COLLECTED
		}

		public readonly EType flow;
		public readonly string itemType;
		public readonly string itemId;
		public readonly int amount;
		public readonly string currency;

		public ResourceEvent(EType flow, string itemType, string itemId, int amount, string currency)
		{
			this.flow = flow;
			this.itemType = itemType;
			this.itemId = itemId;
			this.amount = amount;
			this.currency = currency;
		}

		public override string ToString()
		{
			return "resource " + flow + " " + amount + " " + currency + " (" + itemType + ":" + itemId + ")";
		}
	}
}
