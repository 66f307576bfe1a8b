/*
 * Warehouse for merchant shop models, adding nothing to DataWarehouse.
 */
using Zaltanix.Rings.Base.Merchant;
using zaltanix.corebase;

namespace Zaltanix.Rings.Base.Warehouses
{
	public class MerchantWarehouse : DataWarehouse<MerchantShopModel>
	{
	}
}
