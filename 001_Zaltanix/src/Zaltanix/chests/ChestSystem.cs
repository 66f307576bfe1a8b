namespace zaltanix.chests
{
	// The framework's chests. Rings gives its loot through gachas and the inbox, so nothing is asked of it here.
	public class ChestSystem
	{
	}
}
