/*
 * Sets up an inventory from its template and stored data. It also provides a warehouse of these
 * inventories that can be used through the general Inventory warehouse interface. Init fills one
 * allowed item category per category slot, padding with the last parsed category. The warehouse
 * forwards interface calls to its typed base methods, casting Inventory arguments down with as.
 */
using System.Collections;
using System.Collections.Generic;
using zaltanix.corebase;
using Zaltanix.Rings.Items;
using Zaltanix.Lang;
using System;
using Zaltanix.Core.Game.Base.Warehouses;

namespace Zaltanix.Rings.Inventories
{
    public class RingsInventory : Inventory
    {
        public override void Init(InventoryStaticModel template, InventoryDynamicModel data, IWarehouse<Item> itemsWarehouse, IGameDynamicModel gameDynamicModel)
        {
            this.itemsWarehouse = itemsWarehouse;

            this.gameDynamicModel = gameDynamicModel;

            Template = template;
            Data = data;

            // The last element of template.size sets how many category slots exist; an empty size
            // array throws here.
            int categoriesCount = template.size[template.size.Length - 1];
            CategoriesAllowed = new ItemCategory[categoriesCount];

            ItemCategory[] categories = EnumBaseType.Parse<ItemCategory, RingsItemCategory>(template.slot_groups);

            for (int i = 0; i < CategoriesAllowed.Length; i++)
            {
                // Missing entries repeat the last parsed category. For example, size ending in 4
                // with categories [A, B] gives [A, B, B, B]. An empty category list throws once
                // padding is needed.
                if (i < categories.Length)
                    CategoriesAllowed[i] = categories[i];
                else
                    CategoriesAllowed[i] = categories[categories.Length - 1];
            }
        }
    }

    public class RingsInventoryWarehouse : DataWarehouse<RingsInventory>, IWarehouse<Inventory>
    {
        public IEnumerable<Inventory> Find(Func<Inventory, bool> filter)
        {
            List<Inventory> found = new List<Inventory>();
            IEnumerator<Inventory> enumerator = ((IEnumerable<Inventory>)this).GetEnumerator();
            if (enumerator == null)
                return found;

            while (enumerator.MoveNext())
            {
                if (filter(enumerator.Current))
                    found.Add(enumerator.Current);
            }
            return found;
        }

        public void Register(string id, Inventory model)
        {
            // A model that is not a RingsInventory reaches the base as null through the as cast.
            base.Register(id, model as RingsInventory);
        }

        public void RegisterAndResolve(string id, Inventory model)
        {
            base.RegisterAndResolve(id, model as RingsInventory);
        }

        public bool ResolveReferences(Inventory model)
        {
            return base.ResolveReferences(model as RingsInventory);
        }

        protected override bool ResolveReferences(RingsInventory model)
        {
            // Reports resolution as successful for every inventory without checking anything.
            return true;
        }

        #region explicit implementations

        Inventory IWarehouse<Inventory>.Find(string id)
        {
            return Find(id);
        }

        IEnumerator<Inventory> IEnumerable<Inventory>.GetEnumerator()
        {
            // The base enumerator is converted with as, so if it is not an IEnumerator<Inventory>
            // this returns null, which Find above treats as no results.
            return GetEnumerator() as IEnumerator<Inventory>;
        }

        void IWarehouse<Inventory>.Unregister(string id)
        {
            Unregister(id);
        }

        void IWarehouse<Inventory>.Clear()
        {
            Clear();
        }

        bool IWarehouse<Inventory>.ResolveReferences(string id)
        {
            return ResolveReferences(id);
        }

        bool IWarehouse<Inventory>.ResolveAllReferences()
        {
            return ResolveAllReferences();
        }

        bool IWarehouse<Inventory>.ResolvePending()
        {
            return ResolvePending();
        }

        bool IWarehouse<Inventory>.ResolveFailed()
        {
            return ResolveFailed();
        }
        #endregion
    }
}
