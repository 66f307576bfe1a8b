// Stand-in for ExitGames.Client.Photon.Chat.ChatClient (Photon Chat): a client of the chat service (LocalChatService),
// in this process, or in the host serving it to a second host (ChatServiceLink, over HTTP on 127.0.0.1). Its
// operations reach the service at once; what comes back (connection, channel messages, private messages, friends'
// status) waits in a queue until the game calls Service(), as Photon does; Service() also fetches what the other
// host's service delivered. Written for this project.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using ExitGames.Client.Photon;

namespace ExitGames.Client.Photon.Chat
{
    public class ChatClient
    {
        readonly IChatClientListener listener;
        readonly ConcurrentQueue<Action> inbox = new ConcurrentQueue<Action>();
        internal readonly string id = Guid.NewGuid().ToString("N");
        // the address of the other host's service it connected to (ChatServiceLink), or null
        internal string service;

        public readonly Dictionary<string, ChatChannel> PublicChannels = new Dictionary<string, ChatChannel>();
        public readonly Dictionary<string, ChatChannel> PrivateChannels = new Dictionary<string, ChatChannel>();

        public ChatClient(IChatClientListener listener, ConnectionProtocol protocol = ConnectionProtocol.Udp)
        {
            this.listener = listener;
        }

        public ChatState State { get; private set; }
        public AuthenticationValues AuthValues { get; set; }
        public string UserId { get { return AuthValues != null ? AuthValues.UserId : null; } }
        public bool CanChat { get { return State == ChatState.ConnectedToFrontEnd; } }

        public bool Connect(string appId, string appVersion, AuthenticationValues authValues)
        {
            if (State != ChatState.Uninitialized && State != ChatState.Disconnected && State != ChatState.Disconnecting)
            {
                listener.DebugReturn(DebugLevel.WARNING, "Connect() called while the chat client is " + State);
                return false;
            }
            if (authValues != null) AuthValues = authValues;
            if (AuthValues == null) AuthValues = new AuthenticationValues();
            if (string.IsNullOrEmpty(AuthValues.UserId)) AuthValues.UserId = Guid.NewGuid().ToString();
            Drop();
            PublicChannels.Clear();
            PrivateChannels.Clear();
            SetState(ChatState.ConnectingToFrontEnd);
            service = ChatServiceLink.Reached;
            LocalChatService.Connect(this, appId, appVersion);
            return true;
        }

        public void Disconnect()
        {
            if (State == ChatState.Uninitialized || State == ChatState.Disconnected || State == ChatState.Disconnecting) return;
            LocalChatService.Disconnect(this);
            Drop();
            SetState(ChatState.Disconnecting);
            Post(() =>
            {
                State = ChatState.Disconnected;
                listener.OnChatStateChange(State);
                listener.OnDisconnected();
            });
        }

        public void Service()
        {
            if (CanChat) ChatServiceLink.Send(this, null);
            Action callback;
            while (inbox.TryDequeue(out callback)) callback();
        }

        public bool Subscribe(string[] channels)
        {
            return Subscribe(channels, 0);
        }

        public bool Subscribe(string[] channels, int messagesFromHistory)
        {
            if (!CanChat || channels == null || channels.Length == 0) return false;
            LocalChatService.Subscribe(this, channels, messagesFromHistory);
            return true;
        }

        public bool Unsubscribe(string[] channels)
        {
            if (!CanChat || channels == null || channels.Length == 0) return false;
            LocalChatService.Unsubscribe(this, channels);
            return true;
        }

        public bool PublishMessage(string channelName, object message)
        {
            if (!CanChat || string.IsNullOrEmpty(channelName) || message == null) return false;
            LocalChatService.Publish(this, channelName, message);
            return true;
        }

        public bool SendPrivateMessage(string target, object message)
        {
            if (!CanChat || string.IsNullOrEmpty(target) || message == null) return false;
            LocalChatService.SendPrivate(this, target, message);
            return true;
        }

        public bool SetOnlineStatus(int status)
        {
            if (!CanChat) return false;
            LocalChatService.SetStatus(this, status, false, null);
            return true;
        }

        public bool SetOnlineStatus(int status, object message)
        {
            if (!CanChat) return false;
            LocalChatService.SetStatus(this, status, true, message);
            return true;
        }

        public bool AddFriends(string[] friends)
        {
            if (!CanChat || friends == null) return false;
            LocalChatService.AddFriends(this, friends);
            return true;
        }

        public bool RemoveFriends(string[] friends)
        {
            if (!CanChat || friends == null) return false;
            LocalChatService.RemoveFriends(this, friends);
            return true;
        }

        public bool TryGetChannel(string channelName, out ChatChannel channel)
        {
            return PublicChannels.TryGetValue(channelName, out channel) || PrivateChannels.TryGetValue(channelName, out channel);
        }

        // ---- what the service sends back, delivered by Service() ------------------------------------------------

        internal void Post(Action callback)
        {
            inbox.Enqueue(callback);
        }

        void Drop()
        {
            Action ignored;
            while (inbox.TryDequeue(out ignored)) { }
        }

        void SetState(ChatState state)
        {
            State = state;
            Post(() => listener.OnChatStateChange(state));
        }

        internal void Connected()
        {
            Post(() =>
            {
                State = ChatState.ConnectedToFrontEnd;
                listener.OnChatStateChange(State);
                listener.OnConnected();
            });
        }

        internal void Subscribed(string[] channels, bool[] results, List<KeyValuePair<string, object>>[] histories)
        {
            Post(() =>
            {
                for (int i = 0; i < channels.Length; i++)
                    if (results[i] && !PublicChannels.ContainsKey(channels[i])) PublicChannels[channels[i]] = new ChatChannel(channels[i]);
                listener.OnSubscribed(channels, results);
                for (int i = 0; i < channels.Length; i++)
                    if (histories[i] != null && histories[i].Count > 0) Receive(channels[i], histories[i]);
            });
        }

        internal void Unsubscribed(string[] channels)
        {
            Post(() =>
            {
                foreach (var name in channels) PublicChannels.Remove(name);
                listener.OnUnsubscribed(channels);
            });
        }

        internal void Messages(string channelName, List<KeyValuePair<string, object>> messages)
        {
            Post(() => Receive(channelName, messages));
        }

        void Receive(string channelName, List<KeyValuePair<string, object>> messages)
        {
            ChatChannel channel;
            if (!PublicChannels.TryGetValue(channelName, out channel)) return;
            var senders = messages.ConvertAll(m => m.Key).ToArray();
            var bodies = messages.ConvertAll(m => m.Value).ToArray();
            channel.Add(senders, bodies);
            listener.OnGetMessages(channelName, senders, bodies);
        }

        internal void PrivateMessage(string sender, string otherUser, object message)
        {
            Post(() =>
            {
                string channelName = UserId + ":" + otherUser;
                ChatChannel channel;
                if (!PrivateChannels.TryGetValue(channelName, out channel))
                    PrivateChannels[channelName] = channel = new ChatChannel(channelName) { IsPrivate = true };
                channel.Add(sender, message);
                listener.OnPrivateMessage(sender, message, channelName);
            });
        }

        internal void StatusUpdate(string user, int status, bool gotMessage, object message)
        {
            Post(() => listener.OnStatusUpdate(user, status, gotMessage, message));
        }

        internal void Error(string message)
        {
            Post(() => listener.DebugReturn(DebugLevel.ERROR, message));
        }
    }
}
