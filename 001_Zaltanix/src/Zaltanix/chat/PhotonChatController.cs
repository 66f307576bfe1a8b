using System;
using System.Collections.Generic;
using UniRx;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.Chat;
using UnityEngine;
using Zenject;
using zaltanix.core.game.chat;
using zaltanix.corebase.user;

namespace zaltanix.chat
{
	// The chat on Photon Chat. The player is known by the nick; public channels carry the chat rooms' messages, which
	// are kept per channel; the status (where in the game the player is) reaches the friends; private messages are
	// handed to whoever listens (PrivateChatController). ChatReconnect services the client each frame.
	public class PhotonChatController : ChatController, IChatController, IChatClientListener
	{
		public enum statusChat
		{
			OFFLINE = 0,
			ONLINE = 2,
			AWAY = 999,
			BUILDER = 1000,
			CAMPAIGN = 1001,
			ARENA = 1004
		}

		[Inject] private UserController userController;
		[Inject(Id = "localplayer")] private UserModel userModel;

		private readonly ChatClient client;
		private readonly ChatChannelsController channelController = new ChatChannelsController();
		private readonly Dictionary<string, MessagesQueueModel> queues = new Dictionary<string, MessagesQueueModel>();
		private readonly Dictionary<string, statusChat> friendsStatus = new Dictionary<string, statusChat>();
		private int status = (int)statusChat.BUILDER;
		private bool reconnectionAllowed;
		private IDisposable nickChanges;

		private Action<string, string> onMessage;
		private Action onConnected;
		private Action onSubscribed;
		private Action onStopReconnect;
		private Action onDoReconnect;
		private Action onDoWaitAndConnect;

		public event Action<string, statusChat> OnStatusFriendChanged;
		public event Action<string, object> OnPrivateMessageReceived;

		public PhotonChatController()
		{
			client = new ChatClient(this);
			channelController.Initialize(this);
		}

		public statusChat StatusChat
		{
			get { return ToStatusChat(status); }
		}

		public ChatClient getChatClient()
		{
			return client;
		}

		public ChatChannelsController GetChannelController()
		{
			return channelController;
		}

		public void Connect()
		{
			Debug.Log("#Chat# Connecting " + userController.GetNick() + " (region " + chatRegion + ")");
			if (nickChanges == null)
				nickChanges = userModel.nick.Subscribe(OnNickChanged);
			client.Connect(ChatConfiguration.chatAppId, ChatConfiguration.photonChatProtocolVersion, new AuthenticationValues(userController.GetNick()));
		}

		// The chat knows the player by the nick it connected with: a nick chosen since (the friends menu, the tutorial)
		// disconnects it, and ChatReconnect connects it again under the new one, as TaskChat does when they differ.
		private void OnNickChanged(string nick)
		{
			if (client.CanChat && nick != client.UserId)
			{
				Debug.Log("#Chat# Nick changed to " + nick + ": reconnecting");
				Disconnect();
			}
		}

		public void Reconnect()
		{
			if (client.State == ChatState.Disconnected || client.State == ChatState.Uninitialized)
				Connect();
		}

		public void Disconnect()
		{
			client.Disconnect();
		}

		public bool IsChatConnected()
		{
			return client.CanChat;
		}

		public void SetReconnectionAllowed(bool allowed)
		{
			reconnectionAllowed = allowed;
		}

		public void SuscribeToChannel(string channel, int messagesFromHistory)
		{
			if (!queues.ContainsKey(channel))
				queues[channel] = new MessagesQueueModel(ChatConfiguration.MAX_MESSAGES_HISTORY);
			client.Subscribe(new[] { channel }, messagesFromHistory);
		}

		public void UnsubscribeToChannel(string channel)
		{
			client.Unsubscribe(new[] { channel });
		}

		public void SendMessageChat(string channel, string message)
		{
			if (!client.PublishMessage(channel, message))
				Debug.LogWarning("#Chat# Message to " + channel + " not sent: the chat is not connected");
		}

		// A message that came another way (the server's history of the room) joins the channel's queue.
		public void NotifyMessage(string channel, string message)
		{
			MessagesQueueModel queue;
			if (!queues.TryGetValue(channel, out queue))
				queues[channel] = queue = new MessagesQueueModel(ChatConfiguration.MAX_MESSAGES_HISTORY);
			if (queue.Add(message) && onMessage != null)
				onMessage(channel, message);
		}

		public bool ExistQueue(string channel)
		{
			return channel != null && queues.ContainsKey(channel);
		}

		public MessagesQueueModel GetQueue(string channel)
		{
			MessagesQueueModel queue;
			queues.TryGetValue(channel, out queue);
			return queue;
		}

		public void SetStatus(int status)
		{
			this.status = status;
			client.SetOnlineStatus(status);
		}

		public int GetLastStatus()
		{
			return status;
		}

		public void SetFriendList(List<string> friends)
		{
			client.AddFriends(friends.ToArray());
		}

		public statusChat GetFriendStatus(string nick)
		{
			statusChat friendStatus;
			if (friendsStatus.TryGetValue(nick, out friendStatus))
				return friendStatus;
			// a friend made since the chat connected (TaskChat gives the friends then) is followed from now on: its
			// status comes through OnStatusUpdate
			client.AddFriends(new[] { nick });
			return statusChat.OFFLINE;
		}

		public void SubscribeToMessage(Action<string, string> listener) { onMessage += listener; }
		public void UnSubscribeToMessage(Action<string, string> listener) { onMessage -= listener; }
		public void SubscribeToChatConnected(Action listener) { onConnected += listener; }
		public void SubscribeToChatSubscribed(Action listener) { onSubscribed += listener; }
		public void UnSubscribeToChatSubscribed(Action listener) { onSubscribed -= listener; }
		public void SubscribeToChatStopReconnect(Action listener) { onStopReconnect += listener; }
		public void UnSubscribeToChatStopReconnect(Action listener) { onStopReconnect -= listener; }
		public void SubscribeToDoReconnect(Action listener) { onDoReconnect += listener; }
		public void UnSubscribeToDoReconnect(Action listener) { onDoReconnect -= listener; }
		public void SubscribeToDoWaitAndConnect(Action listener) { onDoWaitAndConnect += listener; }
		public void UnSubscribeToDoWaitAndConnect(Action listener) { onDoWaitAndConnect -= listener; }

		#region IChatClientListener

		public void DebugReturn(DebugLevel level, string message)
		{
			if (level == DebugLevel.ERROR)
				Debug.LogError("#Chat# " + message);
			else
				Debug.Log("#Chat# " + message);
		}

		public void OnConnected()
		{
			Debug.Log("#Chat# Connected as " + client.UserId);
			client.SetOnlineStatus(status);
			if (onStopReconnect != null)
				onStopReconnect();
			if (onConnected != null)
				onConnected();
		}

		public void OnDisconnected()
		{
			Debug.Log("#Chat# Disconnected");
			if (reconnectionAllowed && onDoReconnect != null)
				onDoReconnect();
		}

		public void OnChatStateChange(ChatState state)
		{
			// The state is read from the client when needed (IsChatConnected, ChatReconnect).
		}

		public void OnGetMessages(string channelName, string[] senders, object[] messages)
		{
			foreach (object message in messages)
				NotifyMessage(channelName, message as string);
		}

		public void OnPrivateMessage(string sender, object message, string channelName)
		{
			if (sender != client.UserId && OnPrivateMessageReceived != null)
				OnPrivateMessageReceived(sender, message);
		}

		// A channel that could not be joined is tried again later (ChatReconnect waits and joins the default one).
		public void OnSubscribed(string[] channels, bool[] results)
		{
			if (Array.IndexOf(results, false) >= 0 && onDoWaitAndConnect != null)
				onDoWaitAndConnect();
			if (onSubscribed != null)
				onSubscribed();
		}

		public void OnUnsubscribed(string[] channels)
		{
			// A room left keeps its messages: they show again if the player comes back to it.
		}

		public void OnStatusUpdate(string user, int status, bool gotMessage, object message)
		{
			statusChat friendStatus = ToStatusChat(status);
			friendsStatus[user] = friendStatus;
			if (OnStatusFriendChanged != null)
				OnStatusFriendChanged(user, friendStatus);
		}

		#endregion

		private static statusChat ToStatusChat(int status)
		{
			if (Enum.IsDefined(typeof(statusChat), status))
				return (statusChat)status;
			return status == ChatUserStatus.Offline || status == ChatUserStatus.Invisible ? statusChat.OFFLINE : statusChat.ONLINE;
		}
	}
}
