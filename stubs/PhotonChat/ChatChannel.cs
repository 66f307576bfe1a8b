// Stand-in for ExitGames.Client.Photon.Chat.ChatChannel (Photon Chat): a client's copy of a public or private
// channel with the messages it received. Written for this project.
using System.Collections.Generic;

namespace ExitGames.Client.Photon.Chat
{
    public class ChatChannel
    {
        public readonly string Name;
        public readonly List<string> Senders = new List<string>();
        public readonly List<object> Messages = new List<object>();

        public ChatChannel(string name) { Name = name; }

        public bool IsPrivate { get; internal set; }
        public int MessageCount { get { return Messages.Count; } }

        public void Add(string sender, object message)
        {
            Senders.Add(sender);
            Messages.Add(message);
        }

        public void Add(string[] senders, object[] messages)
        {
            for (int i = 0; i < senders.Length; i++) Add(senders[i], messages[i]);
        }

        public void ClearMessages()
        {
            Senders.Clear();
            Messages.Clear();
        }
    }
}
