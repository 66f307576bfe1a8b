/*
 * Binds CallCharacterInvoke and its Factory in the Zenject container, creating the factory eagerly
 * through NonLazy.
 */
using zaltanix.coreserver.calls;
using Zenject;

namespace Zaltanix.Rings.Characters
{
    class DICharacterCallInvokeInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.Bind<CallCharacterInvoke>();
            Container.BindFactory<CallCharacterInvoke, CallCharacterInvoke.Factory>().NonLazy();
        }
    }

}
