using zaltanix.coreserver.calls.inapp;

namespace zaltanix.inapp
{
	// Told the server's answer to a purchase made with the game's resources.
	public delegate void OnInGamePurchaseEnds(CallInGame call);
}
