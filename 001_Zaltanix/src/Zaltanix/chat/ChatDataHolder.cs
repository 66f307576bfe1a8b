namespace zaltanix.chat
{
	// What goes through the chat: the kind of message (T) and the message serialized (R).
	public class ChatDataHolder
	{
		public ChatConfiguration.TYPE_CHAT_EVENT T { get; set; }
		public string R { get; set; }
	}
}
