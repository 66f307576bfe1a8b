/*
 * A Zenject installer whose InstallBindings registers nothing; the warehouse bindings are made in
 * DIRingsGameStaticModelInstaller.
 */
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Base.Warehouses;
using zaltanix.corebase;
using UnityEngine;
using zaltanix.core.model.character;
using zaltanix.corebase;
using Zenject;
using Zaltanix.Rings.Items;
using Zaltanix.Rings.Inventories;
using Zaltanix.Rings.Base.Merchant;
using Zaltanix.Frameworks.Statistics;

namespace Zaltanix.Rings.Base
{
	public class DIWarehouseInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
		}
    }
}
