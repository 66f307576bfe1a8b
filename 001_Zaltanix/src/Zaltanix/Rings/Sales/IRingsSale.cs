using System.Collections.Generic;
using Zaltanix.Core.Game.Base.Model.Sales;

namespace Zaltanix.Rings.Sales
{
	// A sale of Rings: the sale and its pack, with the texts of its popup and the items it shows.
	public interface IRingsSale : ISale
	{
		RingsSaleDynamicModel RingsSaleData { get; }
		RingsSaleDescriptionStaticModel Description { get; set; }
		List<SaleItemData> saleItems { get; set; }
		int EndTime { get; }
		float Price { get; }
	}
}
