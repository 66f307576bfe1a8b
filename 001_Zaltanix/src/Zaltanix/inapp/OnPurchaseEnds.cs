using zaltanix.coreserver.calls.inapp;

namespace zaltanix.inapp
{
	// Told how a purchase of a pack ended, with the server's check of it (null when it never got there).
	public delegate void OnPurchaseEnds(PURCHASE_RESULT result, CallInApp call);
}
