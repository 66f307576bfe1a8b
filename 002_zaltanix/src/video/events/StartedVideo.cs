/*
 * Message-bus event holding a single string, type, assigned by its constructor.
 */
using Zaltanix.Messaging;

namespace zaltanix.video.events {
    public struct StartedVideo : IMessageBusEvent {
        public string type;
        
        public StartedVideo(string type) {
            this.type = type;
        }
    }
}
