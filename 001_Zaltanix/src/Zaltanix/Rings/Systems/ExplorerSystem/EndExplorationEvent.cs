/*
 * Bus message sent when an exploration ends, carrying its prizes as a string.
 */
namespace Zaltanix.Rings.Systems.ExplorerSystem
{
    public struct EndExplorationEvent : Zaltanix.Messaging.IMessageBusEvent
    {
        public string prizes;

        public EndExplorationEvent(string prizes)
        {
            this.prizes = prizes;
        }
    }
}
