/*
 * Exposes the PooledByTypeController assigned on this installer, so every injection receives that
 * exact instance.
 */
using Zaltanix.Frameworks.MVC;
using Zenject;

namespace zaltanix.game
{
    public class DIControllerInstaller : MonoInstaller<DIControllerInstaller>
    {
        public PooledByTypeController pooledByTypeController;

        public override void InstallBindings()
        {
            Container.Bind<PooledByTypeController>().FromInstance(pooledByTypeController);
        }
    }
}
