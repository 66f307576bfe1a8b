/*
 * Stores RingsItem entries in a DataWarehouse and exposes them as IWarehouse<Item> and
 * IEnumerable<Item>, forwarding each interface member to the matching base member. Item-typed
 * arguments are cast with as, so an Item that is not a RingsItem is passed on as null.
 */
using System.Collections.Generic;
using zaltanix.corebase;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Rings.Items;

namespace Zaltanix.Rings.Base.Warehouses
{
	/// <summary>
	/// Custom naive warehouse to manage initializarion of item and localization of character model
	/// </summary>
	public class RingsItemWarehouse : DataWarehouse<RingsItem>, IWarehouse<Item>, IEnumerable<Item>
	{
        public void Register(string id, Item model)
        {
            base.Register(id, model as RingsItem);
        }

        public void RegisterAndResolve(string id, Item model)
        {
            base.RegisterAndResolve(id, model as RingsItem);
        }

        public bool ResolveReferences(Item model)
        {
            return base.ResolveReferences(model as RingsItem);
        }

        /// <summary>
        /// There are no references to link for items here, so resolution always succeeds.
        /// </summary>
        protected override bool ResolveReferences(RingsItem model)
        {
            return true;
        }

        Item IWarehouse<Item>.Find(string id)
        {
            return base.Find(id);
        }

        IEnumerator<Item> IEnumerable<Item>.GetEnumerator()
        {
            // Returns null if the base enumerator is not an IEnumerator<Item>.
            return base.GetEnumerator() as IEnumerator<Item>;
        }

        void IWarehouse<Item>.Unregister(string id)
        {
            base.Unregister(id);
        }

        void IWarehouse<Item>.Clear()
        {
            base.Clear();
        }

        bool IWarehouse<Item>.ResolveReferences(string id)
        {
            return base.ResolveReferences(id);
        }

        bool IWarehouse<Item>.ResolveAllReferences()
        {
            return base.ResolveAllReferences();
        }

        bool IWarehouse<Item>.ResolvePending()
        {
            return base.ResolvePending();
        }

        bool IWarehouse<Item>.ResolveFailed()
        {
            return base.ResolveFailed();
        }
    }
}
