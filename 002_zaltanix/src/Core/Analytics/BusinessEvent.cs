namespace Zaltanix.Core.Analytics
{
	// A purchase made with real money: what was bought, its price in the store's currency and the store's receipt.
	public class BusinessEvent : AnalyticsEvent
	{
		public readonly string itemType;
		public readonly string itemId;
		public readonly float amount;
		public readonly string price;
		public readonly string currency;
		public readonly string cartType;
		public readonly string receipt;
		public readonly string signature;

		public BusinessEvent(string itemType, string itemId, float amount, string price, string currency, string cartType, string receipt, string signature)
		{
			this.itemType = itemType;
			this.itemId = itemId;
			this.amount = amount;
			this.price = price;
			this.currency = currency;
			this.cartType = cartType;
			this.receipt = receipt;
			this.signature = signature;
		}

		public override string ToString()
		{
			return "business " + cartType + " " + itemType + ":" + itemId + " for " + amount + " " + currency + " (" + price + ")"
				+ (string.IsNullOrEmpty(receipt) ? ", no receipt" : ", with receipt");
		}
	}
}
