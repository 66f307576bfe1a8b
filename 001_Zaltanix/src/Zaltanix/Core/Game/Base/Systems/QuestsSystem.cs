using System;
using System.Collections.Generic;
using UnityEngine;
using zaltanix;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.quests;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Base.Model.Quests.Events;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Kernel;
using Zaltanix.Messaging;
using Zenject;

namespace Zaltanix.Core.Game.Base.Systems
{
	/// <summary>
	/// The player's quests. Claiming a completed quest's reward and renewing the quest groups whose time has run out
	/// are asked of the server, whose answer brings the quests, the groups and the resources as they are now. After
	/// every answer of the server the quests are looked at: each one found completed and not claimed is told once on
	/// the bus (EventQuestCompleted), and once again when it is found completed after a renewal made it not done.
	/// </summary>
	public class QuestsSystem
	{
		[Inject]
		private CallFactory callFactory;

		[Inject]
		private IMessageBusGlobalSubscriber messageBus;

		[Inject]
		private IWarehouse<Quest> questsWarehouse;

		private HashSet<string> toldCompleted = new HashSet<string>();

		[Inject]
		private void SubscribeToServerAnswers()
		{
			messageBus.Subscribe<OnCallBaseOk>(OnServerAnswer);
		}

		public void Claim(QuestGroup group, Quest quest, Action<CallQuestsClaim> onSuccess, Action<CallQuestsClaim> onFailure)
		{
			CallQuestsClaim call = callFactory.Create<CallQuestsClaim>();
			if (group == null || quest == null)
			{
				Debug.LogError("#QuestsSystem# Claim of a quest or group that does not exist");
				call.errorCode = ErrorCodes.InvalidRequest;
				if (onFailure != null)
				{
					onFailure(call);
				}
				return;
			}
			call.questGroupId = group.Template.id;
			call.questId = quest.Id;
			call.Call(
				callObject =>
				{
					quest.Data.is_claimed = true;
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

		public void Refresh(Action<CallQuestsRefresh> onSuccess, Action<CallQuestsRefresh> onFailure)
		{
			CallQuestsRefresh call = callFactory.Create<CallQuestsRefresh>();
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

		private void OnServerAnswer(IMessageBusEvent answer)
		{
			List<string> completed = new List<string>();
			foreach (Quest quest in questsWarehouse)
			{
				if (quest.IsCompleted && !quest.IsClaimed && toldCompleted.Add(quest.Id))
				{
					completed.Add(quest.Id);
				}
				else if (!quest.IsCompleted)
				{
					toldCompleted.Remove(quest.Id);
				}
			}
			foreach (string questId in completed)
			{
				messageBus.Notify(new EventQuestCompleted(questId));
			}
		}
	}
}
