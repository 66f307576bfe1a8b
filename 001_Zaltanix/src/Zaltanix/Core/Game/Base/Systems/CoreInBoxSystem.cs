using System;
using System.Collections.Generic;
using UnityEngine;
using zaltanix;
using zaltanix.coreserver.calls.inbox;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.controllers;
using Zaltanix.Core.Game.Base.Model.Inbox;
using Zaltanix.Rings.Base;
using Zenject;

namespace Zaltanix.Core.Game.Base.Systems
{
	/// <summary>
	/// The player's inbox: its messages, newest first (the ones that expire last), and the server calls that bring
	/// them, claim a message's rewards or delete it. A message claimed or deleted is gone from the inbox.
	/// </summary>
	public class CoreInBoxSystem
	{
		[Inject]
		private CallFactory callFactory;

		[Inject(Id = "localplayer")]
		private RingsGameDynamicModel gameDynamicModel;

		[Inject]
		private ServerTimeController serverTime;

		private Dictionary<string, Message> messages
		{
			get { return gameDynamicModel.inbox.messages; }
		}

		public Message GetMessage(string id)
		{
			Message message;
			if (id != null && messages.TryGetValue(id, out message))
			{
				return message;
			}
			return null;
		}

		public List<string> GetSortedMessagesIds()
		{
			List<Message> sorted = new List<Message>(messages.Values);
			sorted.Sort((a, b) => a.expiration != b.expiration ? b.expiration.CompareTo(a.expiration) : string.CompareOrdinal(a.id, b.id));
			List<string> ids = new List<string>();
			foreach (Message message in sorted)
			{
				ids.Add(message.id);
			}
			return ids;
		}

		// The messages that have not expired.
		public int GetMessageCount()
		{
			int now = serverTime.GetServerTimestamp();
			int count = 0;
			foreach (Message message in messages.Values)
			{
				if (message.expiration > now)
				{
					count++;
				}
			}
			return count;
		}

		public void Refresh(Action<CallInBoxRefresh> onSuccess, Action<CallInBoxRefresh> onFailure = null)
		{
			CallInBoxRefresh call = callFactory.Create<CallInBoxRefresh>();
			call.Call(
				callObject =>
				{
					if (onSuccess != null)
					{
						onSuccess(call);
					}
				},
				callObject =>
				{
					if (onFailure != null)
					{
						onFailure(call);
					}
				});
		}

		public void Claim(string messageId, Action<CallInBoxClaim> onSuccess, Action<CallInBoxClaim> onFailure)
		{
			CallInBoxClaim call = callFactory.Create<CallInBoxClaim>();
			if (GetMessage(messageId) == null)
			{
				Debug.LogError("#InBox# Claim of a message that is not in the inbox: " + messageId);
				call.errorCode = ErrorCodes.InvalidRequest;
				if (onFailure != null)
				{
					onFailure(call);
				}
				return;
			}
			call.messageId = messageId;
			call.Call(
				callObject =>
				{
					messages.Remove(messageId);
					if (onSuccess != null)
					{
						onSuccess(call);
					}
				},
				callObject =>
				{
					if (onFailure != null)
					{
						onFailure(call);
					}
				});
		}

		public void Delete(string messageId, Action<CallInBoxDelete> onSuccess, Action<CallInBoxDelete> onFailure)
		{
			CallInBoxDelete call = callFactory.Create<CallInBoxDelete>();
			if (GetMessage(messageId) == null)
			{
				Debug.LogError("#InBox# Delete of a message that is not in the inbox: " + messageId);
				call.errorCode = ErrorCodes.InvalidRequest;
				if (onFailure != null)
				{
					onFailure(call);
				}
				return;
			}
			call.messageId = messageId;
			call.Call(
				callObject =>
				{
					messages.Remove(messageId);
					if (onSuccess != null)
					{
						onSuccess(call);
					}
				},
				callObject =>
				{
					if (onFailure != null)
					{
						onFailure(call);
					}
				});
		}
	}
}
