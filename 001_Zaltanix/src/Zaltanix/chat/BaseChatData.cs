using Newtonsoft.Json;

namespace zaltanix.chat
{
	// What a chat message carries, whatever its kind: who sent it, when, its text and colour. It travels serialized
	// inside a ChatDataHolder that says its kind.
	public abstract class BaseChatData
	{
		public string ID { get; set; }
		public string UINick { get; set; }
		public int TimeStamp { get; set; }
		public string Message { get; set; }
		public string MessageColor { get; set; }

		[JsonIgnore]
		public abstract ChatConfiguration.TYPE_CHAT_EVENT TypeEvent { get; }

		public string GetSerializedMessage()
		{
			return JsonConvert.SerializeObject(this);
		}

		public void SetSerializedMessage(string _serialized)
		{
			JsonConvert.PopulateObject(_serialized, this);
		}
	}
}
