using zaltanix.corebase;

namespace zaltanix.inapp
{
	// Buys a pack of the store for real money.
	public interface IInAppSystem
	{
		void Purchase(InAppStaticModel inApp, string context, OnPurchase purchaseFinishedAction);
	}
}
