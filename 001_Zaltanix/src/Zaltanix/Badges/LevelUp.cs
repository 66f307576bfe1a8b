using Zaltanix.Messaging;

namespace Zaltanix.Badges
{
	// Badge progress: the player reached a level.
	public struct LevelUp : IMessageBusEvent
	{
		public int level;

		public LevelUp(int level)
		{
			this.level = level;
		}
	}
}
