using UnityEngine;
using Zenject;

namespace Zaltanix.Core.Game.Base.Model.Quests
{
	public class Quest
	{
		public class Factory : Factory<QuestStaticModel, QuestDynamicModel, Quest>
		{
		}

		public Quest(QuestStaticModel template, QuestDynamicModel data)
		{
			Template = template;
			Data = data;
		}

		public QuestStaticModel Template { get; private set; }

		public QuestDynamicModel Data { get; private set; }

		public string Id
		{
			get { return Data.id; }
		}

		public bool IsCompleted
		{
			get { return Data.is_completed; }
		}

		public bool IsClaimed
		{
			get { return Data.is_claimed; }
		}

		public int GetTargetValue(int goal)
		{
			return Template.goal_value[goal];
		}

		// How much of a goal is done, from 0 to 1.
		public float GetProgress(int goal)
		{
			int target = GetTargetValue(goal);
			if (IsCompleted || target <= 0)
				return 1f;
			int value = goal < Data.progress.Length ? Data.progress[goal] : 0;
			return Mathf.Clamp01((float)value / target);
		}
	}
}
