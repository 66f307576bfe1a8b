using System;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.friends;
using zaltanix.coreserver.friends;
using Zaltanix.Rings.Base;
using Zenject;

namespace zaltanix.corebase
{
	/// <summary>
	/// The player's friends, through the server: asking a player by nick to be a friend, accepting or declining the
	/// friend request of an inbox message, removing friends and sending a friend today's gift. The answers bring the
	/// friends and resources as they are now; the inbox message of a request answered is gone, the friends removed are
	/// gone and the friend given a gift is marked as gifted today. A failure is told with the server's error code.
	/// </summary>
	public class FriendsSystem
	{
		[Inject]
		private CallInvite.Factory inviteFactory;

		[Inject]
		private CallAccept.Factory acceptFactory;

		[Inject]
		private CallCancel.Factory cancelFactory;

		[Inject]
		private CallRemove.Factory removeFactory;

		[Inject]
		private CallSendGift.Factory sendGiftFactory;

		[Inject(Id = "localplayer")]
		private RingsGameDynamicModel gameDynamicModel;

		public void InviteFriend(string nick, Action onSuccess, Action<int> onFailure)
		{
			CallInvite call = inviteFactory.Create();
			call.nick = nick;
			Send(call, null, onSuccess, onFailure);
		}

		public void AcceptFriend(string nick, string messageId, Action onSuccess, Action<int> onFailure)
		{
			CallAccept call = acceptFactory.Create();
			call.nick = nick;
			call.messageId = messageId;
			Send(call, () => gameDynamicModel.inbox.messages.Remove(messageId), onSuccess, onFailure);
		}

		public void CancelFriend(string nick, string messageId, Action onSuccess, Action<int> onFailure)
		{
			CallCancel call = cancelFactory.Create();
			call.nick = nick;
			call.messageId = messageId;
			Send(call, () => gameDynamicModel.inbox.messages.Remove(messageId), onSuccess, onFailure);
		}

		public void DeleteFriends(string[] nicks, Action onSuccess, Action<int> onFailure)
		{
			CallRemove call = removeFactory.Create();
			call.nicks = nicks;
			Send(call, () =>
			{
				foreach (string nick in nicks)
				{
					gameDynamicModel.friends.friends.Remove(nick);
				}
			}, onSuccess, onFailure);
		}

		public void SendGift(string nick, Action onSuccess, Action<int> onFailure)
		{
			CallSendGift call = sendGiftFactory.Create();
			call.nick = nick;
			Send(call, () =>
			{
				Friend friend = gameDynamicModel.friends.GetFriendByNick(nick);
				if (friend != null)
				{
					friend.todayGifted = true;
				}
			}, onSuccess, onFailure);
		}

		private void Send(CallBase call, Action applyAnswer, Action onSuccess, Action<int> onFailure)
		{
			call.Call(
				callObject =>
				{
					if (applyAnswer != null)
					{
						applyAnswer();
					}
					if (onSuccess != null)
					{
						onSuccess();
					}
				},
				callObject =>
				{
					if (onFailure != null)
					{
						onFailure(callObject.errorCode);
					}
				});
		}
	}
}
