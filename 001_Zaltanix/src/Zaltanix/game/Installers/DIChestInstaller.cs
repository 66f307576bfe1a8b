/*
 * Binds ChestSystem as one instance under its own type and all its interfaces, plus a ChestFactory
 * whose Create returns a new ChestModel each call.
 */
using zaltanix.chests;
using zaltanix.corebase;
using Zenject;

namespace Zaltanix.Game.Installers
{
    public class DIChestInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container
                .BindAllInterfacesAndSelf<ChestSystem>()
                .To<ChestSystem>()
                .AsSingle();

            Container
                .BindFactory<ChestModel, ChestFactory>()
                .To<ChestModel>();
        }
    }
}
