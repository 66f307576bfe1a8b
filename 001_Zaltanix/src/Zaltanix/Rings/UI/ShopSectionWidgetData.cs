using System;
using Zaltanix.Rings.Base.Merchant;

namespace Zaltanix.Rings.UI
{
	// What one section of the shop shows: the store's packs, the packs bought with the game's own resources, or the
	// items of one merchant.
	public class ShopSectionWidgetData : BaseWidgetData
	{
		public enum SHOP_SECTION
		{
			NONE,
			INAPPS,
			INGAMES,
			MERCHANTS
		}

		public SHOP_SECTION section;
		public MerchantShopModel merchant;
		public int index;
		public int indexCurrentSection;
		public Action<string, int> refreshCallback;

		public ShopSectionWidgetData(SHOP_SECTION _section, int _indexCurrentSection)
		{
			section = _section;
			indexCurrentSection = _indexCurrentSection;
		}

		public ShopSectionWidgetData(MerchantShopModel _merchant, int _index, Action<string, int> _refreshCallback, int _indexCurrentSection)
		{
			section = SHOP_SECTION.MERCHANTS;
			merchant = _merchant;
			index = _index;
			refreshCallback = _refreshCallback;
			indexCurrentSection = _indexCurrentSection;
		}
	}
}
