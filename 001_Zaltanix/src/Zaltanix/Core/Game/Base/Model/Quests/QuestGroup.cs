using Zenject;

namespace Zaltanix.Core.Game.Base.Model.Quests
{
	public class QuestGroup
	{
		public class Factory : Factory<QuestGroupStaticModel, QuestGroupDynamicModel, QuestGroup>
		{
		}

		public QuestGroup(QuestGroupStaticModel template, QuestGroupDynamicModel data)
		{
			Template = template;
			Data = data;
		}

		public QuestGroupStaticModel Template { get; private set; }

		public QuestGroupDynamicModel Data { get; private set; }

		public int StartedTime
		{
			get { return Data.started_time; }
		}
	}
}
