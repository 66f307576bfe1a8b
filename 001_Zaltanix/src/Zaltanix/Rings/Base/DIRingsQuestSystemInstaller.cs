/*
 * Binds the quest and statistics systems as singletons, exposes the inspector-assigned statistics
 * settings, and registers factories that build Statistic, Quest and QuestGroup objects from their
 * models.
 */
using UnityEngine;
using Zenject;
using Zaltanix.Core.Game.Base.Systems;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Frameworks.Statistics;
using Zaltanix.Core.Game.Base.Model.Statistics;

namespace Zaltanix.Rings.Base
{
    public class DIRingsQuestSystemInstaller : MonoInstaller
    {

        public StatisticsSettings statisticsSettings;

        public override void InstallBindings()
        {
            // NonLazy creates both systems when the container starts, even if nothing injects
            // them.
            Container.Bind<QuestsSystem>().AsSingle().NonLazy();
            Container.Bind<StatisticsSystem>().AsSingle().NonLazy();

            Container.BindFactory<StatisticsDynamicModel, Statistic, Statistic.Factory>();
            Container.Bind<StatisticsSettings>().FromInstance(statisticsSettings);


			Container.BindFactory<QuestStaticModel, QuestDynamicModel, Quest, Quest.Factory>();
			Container.BindFactory<QuestGroupStaticModel, QuestGroupDynamicModel, QuestGroup, QuestGroup.Factory>();
        }
    }
}
