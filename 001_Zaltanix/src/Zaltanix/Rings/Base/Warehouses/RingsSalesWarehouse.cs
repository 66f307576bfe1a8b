/*
 * Warehouse for sales whose resolution step attaches data taken from the injected static model,
 * but only for sales that carry an in-app id. It attaches the in-app model, the Rings sale
 * description and that description's item data.
 */
using zaltanix.corebase;
using Zaltanix.Core.Game.Base.Model.Sales;
using Zaltanix.Rings.Sales;
using Newtonsoft.Json;
using System.Collections.Generic;
using Zenject;


namespace Zaltanix.Rings.Base.Warehouses
{
    public class RingsSalesWarehouse : DataWarehouse<ISale>
    {
        [Inject] protected IGameStaticModel _gameStaticModel;

        /// <summary>
        /// Both casts throw if the sale is not an IRingsSale or the static model is not a
        /// RingsGameStaticModel. An unknown in-app id returns false before anything is attached. A
        /// sale without an in-app id resolves to true unchanged.
        /// </summary>
        protected override bool ResolveReferences(ISale model)
        {
            IRingsSale ringsSale = (IRingsSale)model;
            RingsGameStaticModel ringsStaticModel = (RingsGameStaticModel)_gameStaticModel;

            if (!string.IsNullOrEmpty(model.InAppId))
            {
                InAppStaticModel inApp = _gameStaticModel.GetInApp(model.InAppId);
                if (inApp == null)
                {
                    return false;
                }
                model.InApp = inApp;

                RingsSaleDescriptionStaticModel saleDescription = ringsStaticModel.GetSaleDescription(ringsSale.RingsSaleData.sale_description);
                ringsSale.Description = saleDescription;

                List<SaleItemData> items = new List<SaleItemData>();
                // The items keep the order of item_data; an unknown id adds the lookup's default
                // value to the list.
                foreach (string saleItemData in saleDescription.item_data)
                {
                    SaleItemData itemData = ringsStaticModel.GetSaleItemData(saleItemData);
                    items.Add(itemData);
                }
                ringsSale.saleItems = items;
            }

            return true;
        }
    }
}
