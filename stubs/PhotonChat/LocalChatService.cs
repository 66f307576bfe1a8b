// Not a Photon API: the chat service that Photon runs in its cloud, kept in memory in this process for every
// ChatClient of it, and for those of a second host through ChatServiceLink (a client of another host's service sends
// each operation there instead). It keeps the public channels with their subscribers and recent messages (history),
// delivers published messages to every subscriber (the sender too), private messages to the target user and back
// to the sender, and each user's online status to the clients that have that user as a friend. EngineLoop.Reset
// empties it. Written for this project.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ExitGames.Client.Photon.Chat
{
    internal static class LocalChatService
    {
        const int HistoryLength = 100;

        sealed class Channel
        {
            public readonly HashSet<ChatClient> subscribers = new HashSet<ChatClient>();
            public readonly List<KeyValuePair<string, object>> history = new List<KeyValuePair<string, object>>();
        }

        sealed class Status
        {
            public int status = ChatUserStatus.Online;
            public bool gotMessage;
            public object message;
        }

        static readonly object gate = new object();
        static readonly Dictionary<ChatClient, HashSet<string>> clients = new Dictionary<ChatClient, HashSet<string>>();
        static readonly Dictionary<string, Channel> channels = new Dictionary<string, Channel>();
        static readonly Dictionary<string, Status> statuses = new Dictionary<string, Status>();

        static LocalChatService()
        {
            EngineLoop.onReset += () =>
            {
                lock (gate)
                {
                    clients.Clear();
                    channels.Clear();
                    statuses.Clear();
                }
            };
        }

        static IEnumerable<ChatClient> ClientsOf(string userId)
        {
            return clients.Keys.Where(c => c.UserId == userId).ToList();
        }

        static int Visible(int status)
        {
            return status == ChatUserStatus.Invisible ? ChatUserStatus.Offline : status;
        }

        static void NotifyFriends(string userId, int status, bool gotMessage, object message)
        {
            foreach (var pair in clients)
                if (pair.Value.Contains(userId)) pair.Key.StatusUpdate(userId, Visible(status), gotMessage, message);
        }

        public static void Connect(ChatClient client, string appId, string appVersion)
        {
            if (ChatServiceLink.Send(client, nameof(Connect), appId, appVersion)) return;
            lock (gate)
            {
                clients[client] = new HashSet<string>();
                if (!statuses.ContainsKey(client.UserId))
                {
                    statuses[client.UserId] = new Status();
                    NotifyFriends(client.UserId, ChatUserStatus.Online, false, null);
                }
                client.Connected();
            }
            Debug.Log("Photon Chat (local service): " + client.UserId + " connected (app " + appId + ", version " + appVersion + ")");
        }

        public static void Disconnect(ChatClient client)
        {
            if (ChatServiceLink.Send(client, nameof(Disconnect))) return;
            lock (gate)
            {
                if (!clients.Remove(client)) return;
                foreach (var channel in channels.Values) channel.subscribers.Remove(client);
                if (!clients.Keys.Any(c => c.UserId == client.UserId))
                {
                    statuses.Remove(client.UserId);
                    NotifyFriends(client.UserId, ChatUserStatus.Offline, false, null);
                }
            }
            Debug.Log("Photon Chat (local service): " + client.UserId + " disconnected");
        }

        public static void Subscribe(ChatClient client, string[] names, int messagesFromHistory)
        {
            if (ChatServiceLink.Send(client, nameof(Subscribe), names, messagesFromHistory)) return;
            lock (gate)
            {
                if (!clients.ContainsKey(client)) return;
                var results = new bool[names.Length];
                var histories = new List<KeyValuePair<string, object>>[names.Length];
                for (int i = 0; i < names.Length; i++)
                {
                    if (string.IsNullOrEmpty(names[i])) continue;
                    Channel channel;
                    if (!channels.TryGetValue(names[i], out channel)) channels[names[i]] = channel = new Channel();
                    channel.subscribers.Add(client);
                    results[i] = true;
                    int count = messagesFromHistory < 0 ? channel.history.Count : System.Math.Min(messagesFromHistory, channel.history.Count);
                    histories[i] = channel.history.Skip(channel.history.Count - count).ToList();
                }
                client.Subscribed(names, results, histories);
            }
        }

        public static void Unsubscribe(ChatClient client, string[] names)
        {
            if (ChatServiceLink.Send(client, nameof(Unsubscribe), (object)names)) return;
            lock (gate)
            {
                Channel channel;
                foreach (var name in names)
                    if (name != null && channels.TryGetValue(name, out channel)) channel.subscribers.Remove(client);
                client.Unsubscribed(names);
            }
        }

        public static void Publish(ChatClient client, string channelName, object message)
        {
            if (ChatServiceLink.Send(client, nameof(Publish), channelName, message)) return;
            lock (gate)
            {
                Channel channel;
                if (!channels.TryGetValue(channelName, out channel) || !channel.subscribers.Contains(client))
                {
                    client.Error("PublishMessage to '" + channelName + "' failed: not subscribed to that channel");
                    return;
                }
                var entry = new KeyValuePair<string, object>(client.UserId, message);
                channel.history.Add(entry);
                if (channel.history.Count > HistoryLength) channel.history.RemoveAt(0);
                foreach (var subscriber in channel.subscribers)
                    subscriber.Messages(channelName, new List<KeyValuePair<string, object>> { entry });
            }
        }

        public static void SendPrivate(ChatClient client, string target, object message)
        {
            if (ChatServiceLink.Send(client, nameof(SendPrivate), target, message)) return;
            lock (gate)
            {
                foreach (var recipient in ClientsOf(target))
                    if (recipient != client) recipient.PrivateMessage(client.UserId, client.UserId, message);
                client.PrivateMessage(client.UserId, target, message);
            }
        }

        public static void SetStatus(ChatClient client, int status, bool gotMessage, object message)
        {
            if (ChatServiceLink.Send(client, nameof(SetStatus), status, gotMessage, message)) return;
            lock (gate)
            {
                Status current;
                if (!clients.ContainsKey(client) || !statuses.TryGetValue(client.UserId, out current)) return;
                current.status = status;
                if (gotMessage)
                {
                    current.gotMessage = true;
                    current.message = message;
                }
                NotifyFriends(client.UserId, status, gotMessage, message);
            }
        }

        public static void AddFriends(ChatClient client, string[] friends)
        {
            if (ChatServiceLink.Send(client, nameof(AddFriends), (object)friends)) return;
            lock (gate)
            {
                HashSet<string> list;
                if (!clients.TryGetValue(client, out list)) return;
                foreach (var friend in friends)
                {
                    Status status;
                    if (string.IsNullOrEmpty(friend) || !list.Add(friend)) continue;
                    if (statuses.TryGetValue(friend, out status) && Visible(status.status) != ChatUserStatus.Offline)
                        client.StatusUpdate(friend, status.status, status.gotMessage, status.message);
                }
            }
        }

        public static void RemoveFriends(ChatClient client, string[] friends)
        {
            if (ChatServiceLink.Send(client, nameof(RemoveFriends), (object)friends)) return;
            lock (gate)
            {
                HashSet<string> list;
                if (clients.TryGetValue(client, out list))
                    foreach (var friend in friends) list.Remove(friend);
            }
        }
    }
}
