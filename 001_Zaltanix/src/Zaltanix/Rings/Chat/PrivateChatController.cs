using System;
using UnityEngine;
using Zenject;
using zaltanix.chat;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.friends;
using Zaltanix.Rings.Bosses;

namespace zaltanix.rings.chat
{
	// Signals between friends over the chat's private messages: a friend who added or accepted us makes us refresh
	// the friends, a friend who summoned a boss makes us refresh the bosses.
	public class PrivateChatController : MonoBehaviour
	{
		private const string REFRESH_FRIENDS = "REFRESH_FRIENDS";
		private const string REFRESH_BOSSES = "REFRESH_BOSSES";

		[Inject] private IChatController chat;
		[Inject] private CallFactory callFactory;
		[Inject] private BossesSystem bossesSystem;

		public Action OnRefreshBossesSuccess { get; set; }

		private PhotonChatController photonChat
		{
			get { return (PhotonChatController)chat; }
		}

		public void SubscribeToChat()
		{
			photonChat.OnPrivateMessageReceived -= OnPrivateMessage;
			photonChat.OnPrivateMessageReceived += OnPrivateMessage;
		}

		public void SendRefreshFriends(string _nick)
		{
			Send(_nick, REFRESH_FRIENDS);
		}

		public void SendRefreshBosses(string _nick)
		{
			Send(_nick, REFRESH_BOSSES);
		}

		private void Send(string _nick, string _signal)
		{
			if (!chat.getChatClient().SendPrivateMessage(_nick, _signal))
				Debug.LogWarning("#Chat# " + _signal + " to " + _nick + " not sent: the chat is not connected");
		}

		private void OnPrivateMessage(string _sender, object _message)
		{
			switch (_message as string)
			{
				case REFRESH_FRIENDS:
					callFactory.Create<CallRefresh>().Call(null, null);
					break;
				case REFRESH_BOSSES:
					bossesSystem.Refresh(() =>
					{
						if (OnRefreshBossesSuccess != null)
							OnRefreshBossesSuccess();
					}, null);
					break;
			}
		}
	}
}
