/*
 * Character list menu with element filters and a sort toggle. Initialize resets sorting, wires the
 * sort button, and localizes the title. It then enables all five element filters and hands the
 * shared filter array and sort flag to AllCharactersWidget, then sets up the get-more button.
 * Filter and sort clicks flip that shared state and push it to the widget through UpdateData. The
 * get-more button opens the shop menu. FreeResources removes the sort listener, releases the
 * widget and drops the filter array, which the next Initialize recreates.
 */
using System.Collections.Generic;
using UnityEngine;
using zaltanix.corebase;
using Zenject;
using UnityEngine.UI;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Rings.Base;
using UnityEngine.EventSystems;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Core.Game.Base.Warehouses;
using DG.Tweening;
using Zaltanix.Rings.Utils;
using TMPro;

namespace Zaltanix.Rings.UI
{
    public class CharactersMenuUI : BaseMenuUI
    {
        public OneCharMenuUI onCharMenuUI;
        public GameObject gradient;

        /// <summary>
        /// Holds one flag per element value, indexed by the ELEMENT_TYPE integer. The same array
        /// instance is passed to the filter helper and the characters widget.
        /// </summary>
        bool[] activeFilters;

        public AllCharactersWidget allCharactersWidget;
        public List<FilterButton> filterButtons;
        public Button sortButton;
        public TMP_Text title;
        public ButtonWidget getMoreButton;

        [Inject]
        IGameStaticModel _gameStaticModel;
        bool reverseSort = false;


        [Inject]
        public IAssetProvider _assetProvider { get; private set; }

        [Inject(Id = "localplayer")]
        public IGameDynamicModel _iGameDynamicModel { get; private set; }

        /// <summary>
        /// A direct cast, so an injected model of another type throws InvalidCastException on first
        /// access.
        /// </summary>
        public RingsGameDynamicModel ringsDynamicModel
        {
            get
            {
                return (RingsGameDynamicModel)_iGameDynamicModel;
            }
        }

        public RingsGameStaticModel ringsModel { get; private set; }

        [Inject]
        public IWarehouse<Inventory> _inventoryWarehouse { get; private set; }

        [Inject]
        public IWarehouse<RingsCharacterModel> _characterWarehouse { get; private set; }

        /// <summary>
        /// Runs after field injection, so _gameStaticModel is already set when the cast happens.
        /// </summary>
        [Inject]
        void OnInject()
        {
            ringsModel = (RingsGameStaticModel)_gameStaticModel;
        }

        public override void Initialize()
        {
            base.Initialize();
            // Each time the menu opens it starts in reverse order, whatever the user chose last
            // time.
            reverseSort = true;
            if (sortButton != null)
            {
                sortButton.onClick.RemoveAllListeners();
                sortButton.onClick.AddListener(OnClickSort);
            }

            DoTitle();
            ConfigureFilters();
            DoCharactersWidget();
            DoGetMore();
            // The last sibling renders on top in a UI hierarchy, so this keeps the gradient above
            // anything created during setup.
            gradient.transform.SetAsLastSibling();
        }

        void DoGetMore()
        {
            string msg = LanguageWrapper.Get("BU_GET_MORE_BUTTON", LanguageSheetType.BUILDER);
            ButtonWidgetData data = new ButtonWidgetData(null, null, msg, OnClickGetMore);
            getMoreButton.Initialize(data);
        }


        void DoTitle()
        {
            title.text = LanguageWrapper.Get("BU_CHARACTERS_TITLE", LanguageSheetType.BUILDER);
        }

        [System.Serializable]
        public class FilterButton
        {
            public ELEMENT_TYPE type;
            public ActiveColorButtonWidget button;
        }

        void ConfigureFilters()
        {
            // The fixed size of 5 assumes element values 0 through 4; a larger value would index
            // out of range.
            activeFilters = new bool[5];

            for (int i = 0; i < activeFilters.Length; i++)
            {
                activeFilters[i] = true;
            }

            for (int i = 0; i < filterButtons.Count; i++)
            {
                ActiveColorButtonWidgetData data = FilterButtonWidgetHelper.GetData(_assetProvider, activeFilters, filterButtons[i], OnButtonClickExecuted);
                filterButtons[i].button.Initialize(data);
            }
        }

        public void OnButtonClickExecuted(int _function)
        {
            if (AudioCollection._instance != null)
            {
                AudioCollection._instance.Play("ui_click");
            }
            // _function is the element's integer value and indexes both activeFilters and
            // filterButtons. The filterButtons list must therefore follow enum order. For example,
            // 2 toggles activeFilters[2] and refreshes filterButtons[2].
            ELEMENT_TYPE element = (ELEMENT_TYPE)_function;
            activeFilters[(int)element] = !activeFilters[(int)element];
            filterButtons[(int)element].button.UpdateData(activeFilters[(int)element]);
            UpdateCharactersWidget();
        }

        private Sprite GetFilterSprite()
        {
            return null;
        }

        void UpdateCharactersWidget()
        {
            allCharactersWidget.UpdateData(reverseSort, activeFilters);
        }

        void DoCharactersWidget()
        {
            AllCharactersWidgetData data = new AllCharactersWidgetData(this, activeFilters,reverseSort);
            allCharactersWidget.Initialize(data);
        }

        private void OnClickSort()
        {
            reverseSort = !reverseSort;
            UpdateCharactersWidget();
        }

        private void OnClickGetMore()
        {
            // Opens the shop menu via the menu provider.
            GoNextMenu(MenuProvider.GetMenu<BaseMenuUI>(TYPE_MENU.ShopMenuUI), false, true);
        }

        public override void FreeResources()
        {
            base.FreeResources();
            if (sortButton != null)
            {
                sortButton.onClick.RemoveAllListeners();
            }
            allCharactersWidget.FreeResources();
            activeFilters = null;
        }

        protected override void BlockingMenu()
        {
        }

        protected override void UnBlockingMenu()
        {
        }
    }
}
