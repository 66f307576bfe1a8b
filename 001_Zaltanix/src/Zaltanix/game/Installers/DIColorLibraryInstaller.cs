/*
 * Makes the ColorLibrary assigned on this installer available as IColorLibrary, and every request
 * gets that same object.
 */
using Zaltanix.Core.Game.Utils;
using Zenject;

namespace Zaltanix.Game.Installers
{
    public class DIColorLibraryInstaller : MonoInstaller
    {
        public ColorLibrary colorLibrary;

        public override void InstallBindings()
        {
            Container.Bind<IColorLibrary>()
                .To<ColorLibrary>()
                .FromInstance(colorLibrary)
                .AsSingle();
        }
    }
}
