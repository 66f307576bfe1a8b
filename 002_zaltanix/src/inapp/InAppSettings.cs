namespace zaltanix.inapp
{
	// How a failed store purchase is tried again: how many times, and the first wait.
	public class InAppSettings
	{
		public float initialRetryDelay = 1f;
		public int maxPurchaseTries = 2;
	}
}
