/*
 * Lists all characters in a pool of character widgets, with owned characters first and the rest
 * after them. It filters them by element through a flag array and shows an owned/total count.
 * Initialize builds the list, grows the pool to the full character count and fills it. UpdateData
 * reapplies sort and filters on the same pool. A click selects the character in the detail menu
 * and opens it.
 */
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.RingsCharacter;
using System.Linq;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Zaltanix.Rings.UI
{
    /// <summary>
    /// Copies its services and models from the characters menu; gameStaticModel and ringsModel are
    /// both taken from its ringsModel.
    /// </summary>
    public class AllCharactersWidgetData : BaseWidgetData
    {
        public CharactersMenuUI charsMenuUI;
        public IAssetProvider assetProvider;
        public IWarehouse<zaltanix.corebase.Inventory> inventoryWarehouse;
        public RingsGameStaticModel gameStaticModel;
        public RingsGameDynamicModel gameDynamicModel;
        public IWarehouse<RingsCharacterModel> characterWarehouse;
        public bool[] activeFilters;
        public bool reverseSort;
        public RingsGameStaticModel ringsModel;

        public AllCharactersWidgetData(CharactersMenuUI _charsMenuUI, bool[] _activeFilters, bool _reverseSort)
        {
            charsMenuUI = _charsMenuUI;
            gameStaticModel = _charsMenuUI.ringsModel;
            inventoryWarehouse = _charsMenuUI._inventoryWarehouse;
            ringsModel = _charsMenuUI.ringsModel;
            assetProvider = charsMenuUI._assetProvider;
            characterWarehouse = charsMenuUI._characterWarehouse;
            gameDynamicModel = charsMenuUI.ringsDynamicModel;
            activeFilters = _activeFilters;
            reverseSort = _reverseSort;
        }
    }

    /// <summary>
    /// Pairs a character's static model with its owned model, which is null for a character the
    /// player does not have.
    /// </summary>
    public class CharRarityElement
    {
        private IWarehouse<zaltanix.corebase.Inventory> inventoryWarehouse;
        public RingsCharacterStaticModel staticModel;
        public RingsCharacterModel charModel;

        public CharRarityElement(RingsCharacterModel _charModel, RingsCharacterStaticModel _staticModel, IWarehouse<zaltanix.corebase.Inventory> _inventoryWarehouse)
        {
            inventoryWarehouse = _inventoryWarehouse;
            charModel = _charModel;
            staticModel = _staticModel;
        }

        /// <summary>
        /// An unowned character reports level 0.
        /// </summary>
        public int level
        {
            get { return charModel != null ? charModel.Level : 0; }
        }

        public FragmentsInfo infoFragments
        {
            // Without an owned model, the fragments are looked up from the static model.
            get { return charModel != null ? WidgetHelpers.GetCurrentFragments(charModel, inventoryWarehouse) : WidgetHelpers.GetCurrentFragments(staticModel, null, inventoryWarehouse); }
        }
    }

    public class AllCharactersWidget : BaseWidget
    {
        public TMP_Text countLabel;
        public InfiniteCharacterListMenu infiniteCharMenu;

        AllCharactersWidgetData data
        {
            get { return (AllCharactersWidgetData) baseData; }
            set { baseData = value; }
        }

        public Transform container;
        public GameObject characterWidgetPrefab;
        public List<CharacterWidget> characterWidgets;

        List<List<CharRarityElement>> splitList;

        List<CharRarityElement> allChars;
        List<CharRarityElement> filteredChars;
        private int allCharsCount;
        private int myCharsCount;

        const int MAX_CHARS_LINE = 6;

        public override void Initialize(BaseWidgetData _data)
        {
            base.Initialize(_data);

            // CreateWidgets needs allChars from FillLines, and FillWidgets needs the pool that
            // CreateWidgets grows.
            FillLines();
            CreateWidgets();
            FillWidgets();

            // Both counts cover every character, whatever the filters, so 3 owned out of 10 shows
            // "3 / 10".
            countLabel.text = myCharsCount + " / " + allCharsCount;
        }

        void OnClickWidget(string _idStatic, string _idDynamic)
        {
            data.charsMenuUI.onCharMenuUI.SetCharacterId(_idStatic, _idDynamic, false);
            MenuProvider.GoNextMenu(data.charsMenuUI.onCharMenuUI);
        }

        void FillLines()
        {
            // The helper returns owned and unowned characters separately, in the order given by
            // reverseSort.
            var charsList = WidgetHelpers.GetChars(data.ringsModel, data.characterWarehouse, data.inventoryWarehouse, data.reverseSort);
            myCharsCount = charsList.myChars.Count;
            allCharsCount = charsList.allChars.Count + myCharsCount;

            allChars = charsList.myChars.Concat(charsList.allChars).ToList();
            filteredChars = new List<CharRarityElement>();
            for (int j = 0; j < allChars.Count; j++)
            {
                int elementType = (int) allChars[j].staticModel.Element;
                // The element's int value indexes activeFilters, and elements outside the array
                // are always left out. With four flags and element 2, the character stays only if
                // activeFilters[2] is true.
                if (elementType >= 0 && elementType < data.activeFilters.Length)
                {
                    if (data.activeFilters[elementType])
                    {
                        filteredChars.Add(allChars[j]);
                    }
                }
            }
        }

        public override void Refresh()
        {
        }

        public override void FreeResources()
        {
            base.FreeResources();

            foreach (var _widget in characterWidgets)
            {
                _widget.FreeResources();
            }
        }

        public void UpdateData(bool _reverseSort, bool[] _activeFilters)
        {
            data.reverseSort = _reverseSort;
            data.activeFilters = _activeFilters;
            // The pool is not grown here; it keeps the size set up by Initialize.
            FillLines();
            FillWidgets();

            countLabel.text = myCharsCount + " / " + allCharsCount;
        }

        protected override void BlockingWidget()
        {
        }

        protected override void UnBlockingWidget()
        {
        }

        void CreateWidgets()
        {
            // Only the shortfall is created, so existing widgets are reused. The scale is reset to
            // one after parenting to the container.
            for (int i = characterWidgets.Count; i < allChars.Count; i++)
            {
                GameObject _go = Instantiate(characterWidgetPrefab);
                _go.transform.SetParent(container);
                _go.transform.localScale = Vector3.one;
                characterWidgets.Add(_go.GetComponent<CharacterWidget>());
            }
        }

        /// <summary>
        /// The first filteredChars.Count widgets are filled and enabled, and the rest are disabled.
        /// With 10 widgets and 4 matches, widgets 4 to 9 are hidden.
        /// </summary>
        void FillWidgets()
        {
            for (int i = 0; i < characterWidgets.Count; i++)
            {
                if (filteredChars.Count > i)
                {
                    CharacterWidgetData widgetData = CharacterWidgetHelper.GetDataMain(
                        data.assetProvider,
                        data.inventoryWarehouse,
                        filteredChars[i].charModel,
                        filteredChars[i].staticModel,
                        data.gameStaticModel,
                        data.gameDynamicModel,
                        OnClickWidget
                    );

                    characterWidgets[i].Initialize(widgetData);
                    characterWidgets[i].Enable();
                }
                else
                {
                    characterWidgets[i].Disable();
                }
            }
        }

        void RemoveWidgets()
        {
            for (int i = 0; i < characterWidgets.Count; i++)
            {
                // Every widget GameObject is destroyed and the list reference is dropped.
                Destroy(characterWidgets[i].gameObject);
            }

            characterWidgets = null;
        }
    }
}
