namespace zaltanix.chat
{
	// A message written by a player in a chat room.
	public class MessageChatData : BaseChatData
	{
		public string Avatar { get; set; }
		public string Level { get; set; }
		public string ClanName { get; set; }
		public bool IsSystemFontSender { get; set; }
		public bool IsSystemFontClanName { get; set; }

		public override ChatConfiguration.TYPE_CHAT_EVENT TypeEvent
		{
			get { return ChatConfiguration.TYPE_CHAT_EVENT.NORMAL_MESSAGE; }
		}
	}
}
