/*
 * Registers BuildingsEventsDispatcher and hooks it into Zenject's startup Initialize call and
 * per-frame Tick call.
 */
using Zaltanix.Core.Game.Base.Events;
using Zenject;

namespace Zaltanix.Game.Installers
{
    public class DIBuildingsEventsDispatcher : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container
                .Bind<BuildingsEventsDispatcher>()
                .AsSingle();

            // AsSingle on the same concrete type yields one shared dispatcher, so the object that
            // gets Initialize and Tick is the one injected elsewhere.
            Container
                .Bind<IInitializable>()
                .To<BuildingsEventsDispatcher>()
                .AsSingle();

            Container
                .Bind<ITickable>()
                .To<BuildingsEventsDispatcher>()
                .AsSingle();
        }
    }
}
