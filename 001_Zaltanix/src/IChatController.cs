using System;
using ExitGames.Client.Photon.Chat;

// The game's chat: the connection (kept alive and reconnected), the public channels and the messages received in
// each, the player's status as friends see it, and the events the chat UI and tasks listen to.
public interface IChatController
{
	ChatClient getChatClient();
	ChatChannelsController GetChannelController();

	void Connect();
	void Reconnect();
	void Disconnect();
	bool IsChatConnected();
	void SetReconnectionAllowed(bool allowed);

	void SuscribeToChannel(string channel, int messagesFromHistory);
	void UnsubscribeToChannel(string channel);
	void SendMessageChat(string channel, string message);
	void NotifyMessage(string channel, string message);
	bool ExistQueue(string channel);
	zaltanix.MessagesQueueModel GetQueue(string channel);

	void SetStatus(int status);
	int GetLastStatus();

	void SubscribeToMessage(Action<string, string> onMessage);
	void UnSubscribeToMessage(Action<string, string> onMessage);
	void SubscribeToChatConnected(Action onConnected);
	void SubscribeToChatSubscribed(Action onSubscribed);
	void UnSubscribeToChatSubscribed(Action onSubscribed);
	void SubscribeToChatStopReconnect(Action onStopReconnect);
	void UnSubscribeToChatStopReconnect(Action onStopReconnect);
	void SubscribeToDoReconnect(Action onReconnect);
	void UnSubscribeToDoReconnect(Action onReconnect);
	void SubscribeToDoWaitAndConnect(Action onWaitAndConnect);
	void UnSubscribeToDoWaitAndConnect(Action onWaitAndConnect);
}
