using Zaltanix.Messaging;

namespace Zaltanix.Core.Game.Base.Model.Quests.Events
{
	/// <summary>
	/// Sent on the bus when a quest of the player is found completed: its id (the quest's, not its template's).
	/// </summary>
	public class EventQuestCompleted : IMessageBusEvent
	{
		public EventQuestCompleted(string idQuestCompleted)
		{
			IdQuestCompleted = idQuestCompleted;
		}

		public string IdQuestCompleted { get; private set; }
	}
}
