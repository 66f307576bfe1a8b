using System.Collections.Generic;
using Zaltanix.Core.Game.Base.Model.Sales;

namespace Zaltanix.Rings.Sales
{
	public interface IRingsSale : ISale
	{
		RingsSaleDynamicModel RingsSaleData { get; set; }

		RingsSaleDescriptionStaticModel Description { get; set; }

		List<SaleItemData> saleItems { get; set; }

		int StartTime { get; }

		int EndTime { get; }

		float Price { get; }
	}
}
