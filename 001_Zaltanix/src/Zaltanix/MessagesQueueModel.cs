using System.Collections.Generic;

namespace zaltanix
{
	// The last messages of a chat channel, the newest first.
	public class MessagesQueueModel
	{
		public readonly List<string> messageList = new List<string>();

		private readonly int capacity;

		public MessagesQueueModel(int capacity)
		{
			this.capacity = capacity;
		}

		public bool Add(string message)
		{
			if (messageList.Contains(message))
				return false;
			messageList.Insert(0, message);
			if (messageList.Count > capacity)
				messageList.RemoveAt(messageList.Count - 1);
			return true;
		}
	}
}
