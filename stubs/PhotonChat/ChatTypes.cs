// Stand-in for the small types of ExitGames.Client.Photon.Chat (Photon Chat): the client's states, the user status
// values, the authentication values and the listener the game implements. Written for this project.
using ExitGames.Client.Photon;

namespace ExitGames.Client.Photon.Chat
{
    public enum ChatState
    {
        Uninitialized,
        ConnectingToNameServer,
        ConnectedToNameServer,
        Authenticating,
        Authenticated,
        DisconnectingFromNameServer,
        ConnectingToFrontEnd,
        ConnectedToFrontEnd,
        DisconnectingFromFrontEnd,
        QueuedComingFromFrontEnd,
        Disconnecting,
        Disconnected
    }

    public static class ChatUserStatus
    {
        public const int Offline = 0;
        public const int Invisible = 1;
        public const int Online = 2;
        public const int Away = 3;
        public const int DND = 4;
        public const int LFG = 5;
        public const int Playing = 6;
    }

    public class AuthenticationValues
    {
        public string UserId { get; set; }

        public AuthenticationValues() { }
        public AuthenticationValues(string userId) { UserId = userId; }
    }

    public interface IChatClientListener
    {
        void DebugReturn(DebugLevel level, string message);
        void OnDisconnected();
        void OnConnected();
        void OnChatStateChange(ChatState state);
        void OnGetMessages(string channelName, string[] senders, object[] messages);
        void OnPrivateMessage(string sender, object message, string channelName);
        void OnSubscribed(string[] channels, bool[] results);
        void OnUnsubscribed(string[] channels);
        void OnStatusUpdate(string user, int status, bool gotMessage, object message);
    }
}
