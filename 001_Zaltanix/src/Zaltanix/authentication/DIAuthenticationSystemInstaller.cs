/*
 * Zenject installer that resolves IAuthenticationSystem to AndroidAuthenticationSystem, with one
 * shared instance for every injection from this container.
 */
using Zaltanix.Core.Game.Authentication;
using Zenject;

namespace zaltanix.authentication
{
    /// <summary>
    /// Dependency Injection Installer for Zenject
    /// </summary>
    public class DIAuthenticationSystemInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.Bind<IAuthenticationSystem>().To<AndroidAuthenticationSystem>().AsSingle();
        }
    }
}
