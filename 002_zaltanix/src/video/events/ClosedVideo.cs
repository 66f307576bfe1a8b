/*
 * Message-bus event carrying one string, type, set through its constructor.
 */
using Zaltanix.Messaging;

namespace zaltanix.video.events {
    public struct ClosedVideo : IMessageBusEvent
    {
        public string type;
        
        public ClosedVideo(string type)
        {
            this.type = type;
        }

    }
}
