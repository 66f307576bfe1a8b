/*
 * Wires the sales module: sale instances and their factories, the sales system exposed under both
 * of its base types, and the sales and incremental-sales warehouses as singletons. It also adds
 * the in-app system assigned in the inspector.
 */
using Zaltanix.Rings.Base.Warehouses;
using Zaltanix.Rings.InApp;
using Zaltanix.Rings.Systems.RingsSalesSystem;
using Zaltanix.Core.Game.Base.Model.Sales;
using Zaltanix.Core.Game.Base.Model.IncrementalSales;
using Zaltanix.Assets.Game.Scripts.Warehouses;
using Zenject;

namespace Zaltanix.Rings.Sales
{
    public class DIRingsSalesInstaller : MonoInstaller
    {
        public RingsInAppSystem _ringsInAppSystem;
        public override void InstallBindings()
        {
            // ISale and its factory have no scope, so each resolve or Create builds a new
            // RingsSale.
            Container.Bind<ISale>().To<RingsSale>();
            Container.BindFactory<ISale, SaleFactory>().To<RingsSale>();
            
            Container.Bind<zaltanix.inapp.SalesSystem>().To<RingsSalesSystem>().AsSingle();
            Container.Bind<zaltanix.inapp.ISalesSystem>().To<RingsSalesSystem>().AsSingle();
            // Each warehouse can be injected through any interface it implements as well as
            // through its own type.
            Container.BindAllInterfacesAndSelf<RingsSalesWarehouse>().To<RingsSalesWarehouse>().AsSingle();
            Container.Bind<RingsSalesSystem>().AsSingle();
            // Uses the inspector-assigned object rather than building a new one.
            Container.Bind<RingsInAppSystem>().FromInstance(_ringsInAppSystem).AsSingle();
            Container.BindAllInterfacesAndSelf<IncrementalSalesWarehouse>().To<IncrementalSalesWarehouse>().AsSingle();
            // Incremental sales get their own factory, which produces a new IncrementalSale on
            // each Create.
            Container.BindFactory<IIncrementalSale, IncrementalSaleFactory>().To<IncrementalSale>();
        }
    }
}
