/*
 * Registers Zenject bindings that map the core item, item model, item system and inventory types
 * to their Rings classes; both item-system bindings use AsSingle on RingsItemSystem, so they share
 * one instance.
 */
using Zaltanix.Rings.Inventories;
using Zaltanix.Rings.Items;
using Zaltanix.Rings.Systems.PotionsSystem;
using zaltanix.corebase;
using UnityEngine;
using Zenject;

public class DIRingsItemInstaller : MonoInstaller
{
    public override void InstallBindings()
    {
        Container.Bind<ItemDynamicModel>().To<RingsItemDynamicModel>();
        Container.Bind<Item>().To<RingsItem>();
        Container.Bind<RingsItemSystem>().AsSingle();
        Container.Bind<ItemSystem>().To<RingsItemSystem>().AsSingle();

        Container.Bind<Inventory>().To<RingsInventory>();



    }
}
