using Zaltanix.Messaging;

// A campaign chapter was completed.
public struct OnChapterCompleteEvent : IMessageBusEvent
{
}
