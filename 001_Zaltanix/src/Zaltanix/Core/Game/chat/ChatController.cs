namespace zaltanix.core.game.chat
{
	// The game's chat service: the region its server is chosen by.
	public abstract class ChatController
	{
		public string chatRegion { get; set; }
	}
}
