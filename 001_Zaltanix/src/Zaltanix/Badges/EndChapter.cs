using Zaltanix.Messaging;

namespace Zaltanix.Badges
{
	// Badge progress: the player finished a campaign chapter.
	public struct EndChapter : IMessageBusEvent
	{
		public string chapterKey;

		public EndChapter(string chapterKey)
		{
			this.chapterKey = chapterKey;
		}
	}
}
