namespace zaltanix.chat
{
	// A hero a player summoned or evolved, shown to the room.
	public class ViewCharacterChatData : BaseChatData
	{
		public string CharacterId { get; set; }
		public string CharacterTemplateId { get; set; }
		public int Rarity { get; set; }

		public override ChatConfiguration.TYPE_CHAT_EVENT TypeEvent
		{
			get { return ChatConfiguration.TYPE_CHAT_EVENT.CHARACTER_VIEW; }
		}
	}
}
