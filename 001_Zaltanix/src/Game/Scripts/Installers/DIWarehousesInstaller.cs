/*
 * Registers one singleton warehouse for each game entity type with the Zenject container. Each
 * pair binds the concrete warehouse AsSingle and NonLazy, so it is built when the container
 * starts. It also binds IWarehouse<T> FromResolve, so a request for the interface returns that
 * same instance instead of a second one.
 */
using Zenject;

using Zaltanix.Core.Game.Base.Model.Progress;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Game.Warehouses;
using zaltanix.corebase;
using Zaltanix.Assets.Game.Scripts.Warehouses;

using ArenasWarehouse = Zaltanix.Assets.Game.Scripts.Warehouses.ArenasWarehouse;

using Zaltanix.Frameworks.Statistics;

using zaltanix.core.model.character;
using Zaltanix.Core.Game.Arenas;

namespace Game.Scripts.Installers
{
    public class DIWarehousesInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            // FromResolve forwards to the concrete binding on the next line, so
            // IWarehouse<Building> and BuildingWarehouse share one object. The order of the two
            // calls does not matter, because lookups happen after all bindings are installed.
            Container.Bind<IWarehouse<zaltanix.buildings.Building>>().To<zaltanix.buildings.BuildingWarehouse>().FromResolve();
            // NonLazy makes the container construct this warehouse during startup, even if nothing
            // injects it yet.
            Container.Bind<zaltanix.buildings.BuildingWarehouse>().AsSingle().NonLazy();

            Container.Bind<IWarehouse<Character>>().To<CharacterWarehouse>().FromResolve();
            Container.Bind<CharacterWarehouse>().AsSingle().NonLazy();

            Container.Bind<IWarehouse<Inventory>>().To<InventoryWarehouse>().FromResolve();
            Container.Bind<InventoryWarehouse>().AsSingle().NonLazy();

            Container.Bind<IWarehouse<Item>>().To<ItemWarehouse>().FromResolve();
            Container.Bind<ItemWarehouse>().AsSingle().NonLazy();

            Container.Bind<IWarehouse<Player>>().To<PlayerWarehouse>().FromResolve();
            Container.Bind<PlayerWarehouse>().AsSingle().NonLazy();

            Container.Bind<IWarehouse<Zaltanix.Core.Game.Base.Model.Progress.Progress>>().To<ProgressWarehouse>().FromResolve();
            Container.Bind<ProgressWarehouse>().AsSingle().NonLazy();

            Container.Bind<IWarehouse<Arena>>().To<ArenasWarehouse>().FromResolve();
            Container.Bind<ArenasWarehouse>().AsSingle().NonLazy();

            /**TRACKING**/
            Container.Bind<IWarehouse<Zaltanix.Frameworks.Statistics.Statistic>>().To<Zaltanix.Game.Warehouses.StatisticsWarehouse>().FromResolve();
            Container.Bind<Zaltanix.Game.Warehouses.StatisticsWarehouse>().AsSingle().NonLazy();

            Container.Bind<IWarehouse<ChestModel>>().To<ChestWarehouse>().FromResolve();
            Container.Bind<ChestWarehouse>().AsSingle().NonLazy();
        }
    }
}
