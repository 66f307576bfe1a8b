/*
 * Registers CoreInBoxSystem as one shared instance, created when the container starts.
 */
using Zaltanix.Core.Game.Base.Systems;
using Zenject;

namespace Zaltanix.Game.Installers
{
    public class DIInboxSystemInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.Bind<CoreInBoxSystem>().AsSingle().NonLazy();
        }
    }
}
