namespace zaltanix.inapp
{
	// The sales offered to the player and their purchase.
	public interface ISalesSystem
	{
	}
}
