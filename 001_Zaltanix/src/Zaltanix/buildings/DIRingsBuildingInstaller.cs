/*
 * Registers the Rings building types: a transient Building, one BuildingsController, and
 * RingsBuildingSystem as the singleton that also answers BuildingSystem requests.
 */
using zaltanix.buildings;
using Zaltanix.Rings.Buildings;
using Zenject;

namespace zaltanix.buildings
{
    public class DIRingsBuildingInstaller : MonoInstaller<DIRingsBuildingInstaller>
    {
        /// <summary>
        /// Created with the installer and handed to the container unchanged, so every injection
        /// gets this controller.
        /// </summary>
        private BuildingsController _buildings = new BuildingsController();

        public override void InstallBindings()
        {
            Container.Bind<Building>();

            Container.Bind<BuildingsController>()
                .FromInstance(_buildings)
                .AsSingle();

            Container.Bind<BuildingSystem>()
                .To<RingsBuildingSystem>()
                .FromResolve();
            Container.Bind<RingsBuildingSystem>()
                .AsSingle()
                .NonLazy();
        }
    }
}
