/*
 * Binds the static game model as one shared instance. The dynamic model is bound both under the id
 * "localplayer" and without an id, and each can also be reached through its interface.
 */
using zaltanix.corebase;
using Zenject;

namespace Zaltanix.Game
{
    public class DIGameDataInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.Bind<IGameStaticModel>().To<GameStaticModel>().FromResolve();
            Container.Bind<GameStaticModel>().AsSingle().NonLazy();

            Container.Bind<GameDynamicModel>().WithId("localplayer").AsCached().NonLazy();
            Container.Bind<GameDynamicModel>();

            Container.Bind<IGameDynamicModel>().WithId("localplayer").To<GameDynamicModel>().AsCached().NonLazy();
            // FromResolve sends unnamed interface requests to the unnamed transient binding, so
            // each request gets a fresh model.
            Container.Bind<IGameDynamicModel>().To<GameDynamicModel>().FromResolve();
        }
    }
}
