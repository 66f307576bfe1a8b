/*
 * Sets up quests: factories that build a Quest or QuestGroup from a static and dynamic model pair,
 * a warehouse for each, and an eagerly built QuestsSystem.
 */
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Base.Systems;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Frameworks.Quests.Warehouses;
using Zenject;

namespace Zaltanix.Game.Installers
{
    public class DIQuestsSystemInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            // Factory.Create takes the static model and then the dynamic model, following the
            // order of the type arguments.
            Container
                .BindFactory<QuestStaticModel, QuestDynamicModel, Quest, Quest.Factory>();

            Container
                .BindFactory<QuestGroupStaticModel, QuestGroupDynamicModel, QuestGroup, QuestGroup.Factory>();

            // AsSingle is shared per concrete type, so IWarehouse<Quest> and the QuestsWarehouse
            // binding below resolve to one object.
            Container
                .Bind<IWarehouse<Quest>>()
                .To<QuestsWarehouse>()
                .AsSingle();

            Container.Bind<QuestsWarehouse>().AsSingle();

            Container
                .Bind<IWarehouse<QuestGroup>>()
                .To<QuestsGroupsWarehouse>()
                .AsSingle();

            Container.Bind<QuestsGroupsWarehouse>().AsSingle();

            Container
                .Bind<QuestsSystem>()
                .AsSingle()
                .NonLazy();
        }
    }
}
