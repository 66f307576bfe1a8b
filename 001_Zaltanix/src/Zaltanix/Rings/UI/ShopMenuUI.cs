/*
 * Runs a shop menu that shows one section widget at a time, chosen by SetCurrentSection as either
 * a fixed section or, for MERCHANTS, a merchant looked up by id in the local player's merchant
 * warehouse. Initialize sends a store-click analytics event and fills the resource bar. Each
 * enable initializes the tab bar, frees the single section widget and rebuilds it from the stored
 * section, merchant id and index. Merchant widgets get a callback that rebuilds them from fresh
 * warehouse data. A second path fills a list of widgets with the fixed sections followed by every
 * merchant whose id lacks "TEST".
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using Zaltanix.Core.Game.AssetsProviders;
using Newtonsoft.Json;
using zaltanix.rings.chat;

using Zaltanix.Rings.Base;
using Zaltanix.Rings.Base.Merchant;
using zaltanix.corebase;
using zaltanix.coreserver.controllers;
using Zenject;

using Zaltanix.Core.Analytics;

namespace Zaltanix.Rings.UI
{
	public class ShopMenuUI : BaseMenuUI
	{
		public enum TabBarItems { OFFERS, GEMS, RESOURCES, RUNES, PRESTIGE }
		[Inject(Id = "localplayer")]
		IGameDynamicModel _iGameDynamicModel;
		[Inject] public IAssetProvider _assetProvider { get; private set; }
		/// <summary>
		/// Hard cast: throws InvalidCastException if the injected "localplayer" model is not a
		/// RingsGameDynamicModel.
		/// </summary>
		public RingsGameDynamicModel _gameDynamicModel
		{
			get
			{
				return (RingsGameDynamicModel)_iGameDynamicModel;
			}
		}
		[Inject] public IGameStaticModel _gameStaticModel { get; private set; }
        RingsGameStaticModel ringsStaticModel
        {
            get
            {
                RingsGameStaticModel result = null;
                result = (RingsGameStaticModel)_gameStaticModel;

                return result;
            }
        }



        /// <summary>
        /// Read only by DoOldSections, where a NONE entry disables the widget at the same index.
        /// </summary>
        public List<ShopSectionWidgetData.SHOP_SECTION> sections;


		ShopSectionWidgetData.SHOP_SECTION currentSection;
		string currentMerchantID;
		int indexCurrentSection;
		public ShopSectionWidget shopSection;

		public List<ShopSectionWidget> shopSections;
		public AllResourcesWidget allResourcesWidget;
		public ScrollRect mainScroll;
		public ScrollRect contentScroll;
		public RectTransform scrollTransform;
		public RectTransform mainContentScroll;

		[SerializeField]
		private GameObject techResourceWidget;

		int totalSections;
		public TabBar tabBar;

		/// <summary>
		/// The merchant id is only read when the section is MERCHANTS; the rebuild runs immediately
		/// rather than waiting for the next enable.
		/// </summary>
		public void SetCurrentSection(ShopSectionWidgetData.SHOP_SECTION _currentSection,
		                              string _merchantId = "",
		                              int indexCurrentSection = 0)
		{
			this.indexCurrentSection = indexCurrentSection;
			currentSection = _currentSection;
			currentMerchantID = _merchantId;
			DoSections();
			RefreshSections();
		}

		/// <summary>
		/// Maps the item's vertical position to a scroll fraction: the ×100 and ÷100 cancel, so
		/// value = 1 − pos/height. Example: anchorMin.y 0, anchoredPosition.y −300, content height
		/// 1200 gives pos 300, 300/1200 = 0.25, and a scroll position of 0.75. forceUp wins over
		/// forceDown when both are set.
		/// </summary>
		void CenterToItem(RectTransform obj, int siblingIndex, bool forceUp = false, bool forceDown = false)
		{
			if (obj == null)
				return;

			float pos = (scrollTransform.anchorMin.y - obj.anchoredPosition.y);
			float height = (mainContentScroll.sizeDelta.y);
			float value = (pos * 100) / height;

			value = (value / 100);
			value = (1 - value);
			value = Mathf.Clamp01(value);
			if(forceUp)
				value = 1f;
			else if (forceDown)
				value = 0;
			mainScroll.verticalNormalizedPosition = value;
		}

		public void ResetScroll()
		{
			// Zero is the left edge of the horizontal scroll.
			contentScroll.horizontalNormalizedPosition = 0;
		}

		public void CenterSection(ShopSectionWidgetData.SHOP_SECTION _section, string _nameMerchant = "")
		{
		}


		public override void Initialize ()
		{
			base.Initialize ();
			analyticsProvider.SendEvent(clickShopEvent);

			DoResourcesWidget();
		}

		/// <summary>
		/// One event instance is sent on every Initialize.
		/// </summary>
		private DesignEvent clickShopEvent = new DesignEvent("CLICK:STORE");

		void RefreshSections ()
		{
			shopSection.InitializeAfterAnimation();
		}


		public TabBar GetTabBar()
		{
			return tabBar;
		}

		protected override void InitializeAfterEnable ()
		{
			base.InitializeAfterEnable();

			tabBar.Init();
			shopSection.FreeResources();
			DoSections ();
			RefreshSections ();
		}

		void DoResourcesWidget ()
		{
			AllResourcesWidgetData _allResourcesWidgetData = AllResourcesWidgetHelper.GetData(this._userController, this._assetProvider, this._gameStaticModel, this._userController);
			allResourcesWidget.Initialize(_allResourcesWidgetData);
			allResourcesWidget.Enable();

			// bool.Parse accepts only "true" or "false" (any case) and throws FormatException on
			// anything else; the "false" default keeps the widget hidden when the key was never
			// stored.
			bool showTech = bool.Parse(PlayerPrefs.GetString("SHOW_TECH_RESOURCE", "false"));
			if(showTech)
			{
				techResourceWidget.SetActive(true);
			}
			else
			{
				techResourceWidget.SetActive(false);
			}
		}
		//=========== SECTIONS ==================
		void DoSections ()
		{
			// Merchant data gets index 0 and RefreshCurrentSection, so the widget can ask this
			// menu to rebuild it from the warehouse.
			if(currentSection == ShopSectionWidgetData.SHOP_SECTION.MERCHANTS)
			{
				MerchantShopModel merchantModel = _gameDynamicModel.merchantWarehouse.Find(currentMerchantID);

				ShopSectionWidgetData newWData = new ShopSectionWidgetData (merchantModel, 0, RefreshCurrentSection, indexCurrentSection);
				shopSection.Initialize (newWData);

				shopSection.Enable ();
			}
			else
			{
				shopSection.Initialize(new ShopSectionWidgetData(currentSection, indexCurrentSection));
				shopSection.Enable();
			}
		}

		/// <summary>
		/// Fills shopSections in order: first the slots matching sections, then one slot per
		/// non-test merchant, then disables the rest. Example: 3 sections and 2 merchants fill
		/// slots 0–2 and 3–4 and disable slot 5 onward; totalSections counts only the slots it
		/// enabled.
		/// </summary>
		void DoOldSections ()
		{
			totalSections = 0;
			for (int i = 0; i < sections.Count; i++) {
				if (i < shopSections.Count) {

					if (sections[i] == ShopSectionWidgetData.SHOP_SECTION.NONE) {
						shopSections [i].Disable ();
					} else {
						shopSections [i].Initialize (new ShopSectionWidgetData (sections [i], indexCurrentSection));
						shopSections [i].Enable ();
						totalSections++;
					}
				}
			}

			// Merchants start right after the fixed-section slots, even when some of those were
			// NONE.
			int indexWidget = sections.Count;


			foreach (string merchId in ringsStaticModel.MerchantsIds)
			{
				if (merchId.Contains ("TEST"))
					continue;
				
				MerchantShopModel merchantModel = _gameDynamicModel.merchantWarehouse.Find (merchId);



				ShopSectionWidgetData newWData = new ShopSectionWidgetData (merchantModel, indexWidget, RefreshSection, indexCurrentSection);

				shopSections [indexWidget].Initialize (newWData);
				shopSections [indexWidget].Enable ();
				totalSections++;
				indexWidget++;
			}


			for (int i = indexWidget; i < shopSections.Count; i++) {
				shopSections [i].Disable ();
			}

		}

		/// <summary>
		/// Passes itself as the callback again, so the rebuilt widget can request further
		/// refreshes.
		/// </summary>
		void RefreshCurrentSection (string _merchantId, int _index)
		{
			shopSection.FreeResources();
			MerchantShopModel merchantModel = _gameDynamicModel.merchantWarehouse.Find (_merchantId);

			ShopSectionWidgetData newWData = new ShopSectionWidgetData (merchantModel, _index, RefreshCurrentSection, indexCurrentSection);
			shopSection.Initialize (newWData);
			// Runs the after-animation setup before Enable, matching what RefreshSections does on
			// the normal path.
			shopSection.InitializeAfterAnimation();
			shopSection.Enable ();

		}

		void RefreshSection (string _merchantId, int _index)
		{
			// Ignores indexes past the widget list.
			if(_index >= shopSections.Count){
				return;
			}
			shopSections [_index].FreeResources();
			MerchantShopModel merchantModel = _gameDynamicModel.merchantWarehouse.Find (_merchantId);

			ShopSectionWidgetData newWData = new ShopSectionWidgetData (merchantModel, _index, RefreshSection, indexCurrentSection);
			shopSections [_index].Initialize (newWData);
			shopSections [_index].InitializeAfterAnimation();
			shopSections [_index].Enable ();


		}
		//========================================
		protected override void BlockingMenu ()
		{
		}

		protected override void UnBlockingMenu ()
		{
		}

		public override void FreeResources ()
		{
			tabBar.Dispose();
			base.FreeResources ();
		}

		private void FreeSections()
		{
			foreach (ShopSectionWidget widget in shopSections) {
				widget.FreeResources ();
			}
		}
	}
}
