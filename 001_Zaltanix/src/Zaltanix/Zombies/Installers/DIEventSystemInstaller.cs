/*
 * Registers the inspector-assigned FilteredInputModule in the Zenject container, so classes that
 * inject it get this same instance.
 */
using Zenject;

using Zaltanix.Events;

namespace Zaltanix.Zombies.Installers
{
    public class DIEventSystemInstaller : MonoInstaller
    {
        public FilteredInputModule inputModule;

        public override void InstallBindings()
        {
            Container.Bind<FilteredInputModule>().FromInstance(inputModule);
        }
    }
}
