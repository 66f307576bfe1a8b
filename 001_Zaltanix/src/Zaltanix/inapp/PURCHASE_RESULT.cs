namespace zaltanix.inapp
{
	// How a purchase ended (or that it is still going on).
	public enum PURCHASE_RESULT
	{
		SUCCESS,
		CANCEL,
		ERROR,
		IN_PROCESS
	}
}
