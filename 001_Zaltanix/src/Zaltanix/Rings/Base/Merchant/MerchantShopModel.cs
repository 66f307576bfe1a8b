/*
 * Pairs a shop's static definition with its dynamic state; the Zenject factory builds it empty, so
 * both properties stay null until SetModels is called.
 */
using Zenject;
using Zaltanix.Core.Game.Base.Model.Quests;
using Newtonsoft.Json;

namespace Zaltanix.Rings.Base.Merchant
{
	public class MerchantShopModel
	{
        public MerchantShopModel()
        {
        }

		public MerchantShopStaticModel staticModel{ get; private set; }

		public MerchantShopDynamicModel dynamicModel{ get; private set; }

		public void SetModels(MerchantShopDynamicModel _dynamic, MerchantShopStaticModel _static)
		{
			staticModel = _static;
			dynamicModel = _dynamic;
		}


        public class Factory : Factory<MerchantShopModel>
        {
        }
    }
}
