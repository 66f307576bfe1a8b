/*
 * Registers item types: dynamic models, items and inventories are created new for each request,
 * while ItemSystem is one shared instance built on first use.
 */
using zaltanix.corebase;
using Zenject;

namespace zaltanix.game
{
    public class DIItemInstaller : MonoInstaller<DIItemInstaller>
    {
        public override void InstallBindings()
        {
            Container.Bind<ItemDynamicModel>();
            Container.Bind<Item>();
            Container.Bind<ItemSystem>().AsSingle();
            Container.Bind<Inventory>();
        }
    }
}
