using zaltanix.corebase;

namespace zaltanix.inapp
{
	// Buys something of the game with the game's resources.
	public interface IInGameSystem
	{
		void Purchase(InGameStaticModel inGame, string context, OnPurchase purchaseFinishedAction);
	}
}
