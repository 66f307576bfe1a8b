namespace Zaltanix.Rings.UI
{
	// What a building's contextual button does (BuildingsButtonDataDetails.callback).
	public enum BBCallbackEnum
	{
		MOVE,
		SHOW_INFO,
		UPGRADE,
		ARENA
	}
}
