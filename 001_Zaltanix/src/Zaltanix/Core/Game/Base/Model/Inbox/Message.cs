using Newtonsoft.Json;
using zaltanix.coreserver.calls.gachas;

namespace Zaltanix.Core.Game.Base.Model.Inbox
{
	/// <summary>
	/// A message in the player's inbox: who sent it, its title and text, the rewards it gives and when it expires.
	/// </summary>
	public class Message
	{
		public enum MessageType
		{
			Announcement,
			Claimable,
			Friend,
			ClaimRequest,
			ClaimRequestOk
		}

		public class Text
		{
			[JsonProperty]
			public string text;

			// The text is a key of the MESSAGES sheet (a text that is no key shows as it is).
			public string GetText()
			{
				return LanguageWrapper.Get(text, LanguageSheetType.MESSAGES);
			}
		}

		public class Body
		{
			[JsonProperty]
			public Text text = new Text();
			[JsonProperty]
			public GachaPrizesModel[] loot = new GachaPrizesModel[0];
		}

		[JsonProperty]
		public string id;
		[JsonProperty]
		public string from;
		[JsonProperty]
		public string type;
		[JsonProperty]
		public int expiration;
		[JsonProperty]
		public Text title = new Text();
		[JsonProperty]
		public Body body = new Body();

		public new MessageType GetType()
		{
			return (MessageType)System.Enum.Parse(typeof(MessageType), type, true);
		}
	}
}
