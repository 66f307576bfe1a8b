/*
 * Registers the in-app SalesSystem and two sales warehouses as singletons under all their
 * interfaces. It also adds factories that produce new Sale and IncrementalSale objects typed as
 * ISale and IIncrementalSale.
 */
using Zaltanix.Core.Game.Base.Model.IncrementalSales;
using Zaltanix.Core.Game.Base.Model.Sales;
using Zenject;
using Zaltanix.Assets.Game.Scripts.Warehouses;

namespace Zaltanix.Game.Installers
{
    public class DISalesInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            // The name is fully qualified because zaltanix.inapp is not imported here.
            Container
                .BindAllInterfacesAndSelf<zaltanix.inapp.SalesSystem>()
                .To<zaltanix.inapp.SalesSystem>()
                .AsSingle();

            Container
                .BindAllInterfacesAndSelf<SalesWarehouse>()
                .To<SalesWarehouse>()
                .AsSingle();

            Container.BindFactory<ISale, SaleFactory>()
                .To<Sale>();

            Container
               .BindAllInterfacesAndSelf<IncrementalSalesWarehouse>()
               .To<IncrementalSalesWarehouse>()
               .AsSingle();

            Container.BindFactory<IIncrementalSale, IncrementalSaleFactory>()
                .To<IncrementalSale>();
        }
    }
}
