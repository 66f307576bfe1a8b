using Zaltanix.Lang;

namespace Zaltanix.Rings.Sales
{
	// The sizes a sale's item is shown in (SaleItemData.Size).
	public static class SaleItemSize
	{
		public static readonly SizeType BIG = SizeType.BIG;
	}
}
