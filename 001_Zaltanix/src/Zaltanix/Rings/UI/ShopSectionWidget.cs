using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Zenject;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.Base.Merchant;
using Zaltanix.Rings.Calls.Merchant;
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.coreserver.calls;
using zaltanix.inapp;

namespace Zaltanix.Rings.UI
{
	// One section of the shop: a button for each pack of the store (bought through the in-app system), for each pack
	// paid with the game's resources (bought through the resources provider, which asks the player first) or for each
	// item of a merchant not bought yet (bought from the server with the merchant's resource).
	public class ShopSectionWidget : BaseWidget
	{
		[Inject] private IAssetProvider assetProvider;
		[Inject] private IGameStaticModel gameStaticModel;
		[Inject] private UserController userController;
		[Inject] private IInAppSystem inAppSystem;
		[Inject] private CallFactory callFactory;
		[Inject] private Zaltanix.Rings.Resource.ResourcesProvider resourcesProvider;

		public ButtonWidget entryPrefab;
		public RectTransform content;
		public TextMeshProUGUI titleLabel;

		private readonly List<ButtonWidget> entries = new List<ButtonWidget>();
		private readonly Dictionary<string, int> merchantPrices = new Dictionary<string, int>();
		private bool purchasing;

		private ShopSectionWidgetData data
		{
			get { return (ShopSectionWidgetData)baseData; }
		}

		private RingsGameStaticModel ringsStaticModel
		{
			get { return (RingsGameStaticModel)gameStaticModel; }
		}

		public override void Initialize(BaseWidgetData _data)
		{
			ClearEntries();
			base.Initialize(_data);
		}

		public override void Refresh()
		{
			ClearEntries();
			if (data == null)
				return;

			switch (data.section)
			{
				case ShopSectionWidgetData.SHOP_SECTION.INAPPS:
					titleLabel.text = LanguageWrapper.Get("ME_SHOP_INAPPS", LanguageSheetType.MESSAGES);
					foreach (string inAppId in ringsStaticModel.InApps)
					{
						InAppStaticModel inApp = ringsStaticModel.GetInApp(inAppId);
						string text = inApp.amount1 + " " + inApp.GetResourceType(0) + " - $" + inApp.pseudoprice;
						AddEntry(ConfigResources.GetIconShopBackground(inApp.id, data.section), text, inApp.id, BuyInApp);
					}
					break;
				case ShopSectionWidgetData.SHOP_SECTION.INGAMES:
					titleLabel.text = LanguageWrapper.Get("ME_SHOP_INGAMES", LanguageSheetType.MESSAGES);
					foreach (string inGameId in ringsStaticModel.InGames)
					{
						InGameStaticModel inGame = ringsStaticModel.GetInGame(inGameId);
						string text = inGame.amount_result + " " + inGame.result_resource + " - " + inGame.amount + " " + inGame.resource;
						AddEntry(ConfigResources.GetIconShopBackground(inGame.id, data.section), text, inGame.id, BuyInGame);
					}
					break;
				case ShopSectionWidgetData.SHOP_SECTION.MERCHANTS:
					MerchantShopStaticModel merchant = data.merchant.staticModel;
					titleLabel.text = LanguageWrapper.Get("ME_SHOP_" + merchant.id, LanguageSheetType.MESSAGES);
					for (int i = 0; i < merchant.item_ids.Count; i++)
					{
						string itemId = merchant.item_ids[i];
						if (data.merchant.dynamicModel.purchased_items.Contains(itemId))
							continue;
						string text = merchant.amount[i] + " " + merchant.item_data[i] + " - " + merchant.price[i] + " " + merchant.resource[i];
						AddEntry(ConfigResources.GetIconShopBackground(merchant.item_data[i], data.section), text, itemId, BuyMerchantItem);
						merchantPrices[itemId] = i;
					}
					break;
			}
			InitializeAfterAnimation();
		}

		// Once the section is on screen: a merchant item the player cannot pay is not pressable.
		public void InitializeAfterAnimation()
		{
			if (data == null || data.section != ShopSectionWidgetData.SHOP_SECTION.MERCHANTS)
				return;
			MerchantShopStaticModel merchant = data.merchant.staticModel;
			foreach (ButtonWidget entry in entries)
			{
				int i = merchantPrices[entry.name];
				bool canPay = userController.GetResourceAmount(merchant.resource[i]) >= merchant.price[i];
				if (canPay)
					entry.UnBlockWidget();
				else
					entry.BlockWidget();
			}
		}

		private void AddEntry(string _iconPath, string _text, string _id, System.Action<string> _onClick)
		{
			ButtonWidget entry = Instantiate(entryPrefab, content, false);
			entry.name = _id;
			Sprite icon = assetProvider.ProvideResourceByName<Sprite>(_iconPath);
			entry.Initialize(new ButtonWidgetData(null, icon, _text, _id, _onClick));
			entry.Enable();
			entries.Add(entry);
		}

		private void BuyInApp(string _inAppId)
		{
			if (purchasing)
				return;
			purchasing = true;
			AudioCollection._instance?.Play("ui_click");
			inAppSystem.Purchase(ringsStaticModel.GetInApp(_inAppId), "ShopSectionWidget", result =>
			{
				purchasing = false;
				if (result == PURCHASE_RESULT.ERROR)
				{
					MenuProvider.EnablePopup(LanguageWrapper.Get("ME_ERROR_PURCHASE_TITLE", LanguageSheetType.MESSAGES),
						LanguageWrapper.Get("ME_ERROR_PURCHASE_MSG", LanguageSheetType.MESSAGES));
				}
			});
		}

		private void BuyInGame(string _inGameId)
		{
			AudioCollection._instance?.Play("ui_click");
			resourcesProvider.PurchaseIngame(ringsStaticModel.GetInGame(_inGameId));
		}

		private void BuyMerchantItem(string _itemId)
		{
			if (purchasing)
				return;
			MerchantShopStaticModel merchant = data.merchant.staticModel;
			int i = merchantPrices[_itemId];
			if (userController.GetResourceAmount(merchant.resource[i]) < merchant.price[i])
				return;

			purchasing = true;
			AudioCollection._instance?.Play("ui_click");
			MenuProvider.LoadingOn();
			CallRingsMerchantBuy call = callFactory.Create<CallRingsMerchantBuy>();
			call.MerchantId = merchant.id;
			call.ItemId = _itemId;
			string merchantId = merchant.id;
			int index = data.index;
			System.Action<string, int> refresh = data.refreshCallback;
			call.Call(callObject =>
			{
				purchasing = false;
				MenuProvider.LoadingOff();
				if (refresh != null)
					refresh(merchantId, index);
			}, callObject =>
			{
				purchasing = false;
				MenuProvider.LoadingOff();
				MenuProvider.EnablePopup(LanguageWrapper.Get("ME_ERROR_PURCHASE_TITLE", LanguageSheetType.MESSAGES),
					LanguageWrapper.Get("ME_ERROR_PURCHASE_MSG", LanguageSheetType.MESSAGES));
			});
		}

		private void ClearEntries()
		{
			foreach (ButtonWidget entry in entries)
				Destroy(entry.gameObject);
			entries.Clear();
			merchantPrices.Clear();
		}

		public override void FreeResources()
		{
			ClearEntries();
			base.FreeResources();
		}

		protected override void BlockingWidget()
		{
		}

		protected override void UnBlockingWidget()
		{
		}
	}
}
