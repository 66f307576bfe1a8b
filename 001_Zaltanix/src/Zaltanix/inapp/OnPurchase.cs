namespace zaltanix.inapp
{
	// Told how a purchase ended.
	public delegate void OnPurchase(PURCHASE_RESULT result);
}
