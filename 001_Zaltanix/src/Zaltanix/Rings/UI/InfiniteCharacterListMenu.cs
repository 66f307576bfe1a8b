/*
 * Shows rows of characters in a virtualized EnhancedScroller. SetData stores the asset provider,
 * inventory warehouse, row groups and click callback. Initialize wraps each group in a CharData
 * model and reloads the scroller, which then calls back through the delegate methods for the row
 * count, row height and recycled CharacterLineWidget views. SetData has to be called before
 * Initialize; if no groups were set, Initialize neither builds the list nor reloads.
 */
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Base.Warehouses;
using EnhancedUI.EnhancedScroller;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using zaltanix.corebase;

namespace Zaltanix.Rings.UI
{
    public class InfiniteCharacterListMenu : BaseMenuUI, IEnhancedScrollerDelegate
    {
        public EnhancedScroller scroller;
        public CharacterLineWidget cellViewPrefab;

        private List<CharData> _dataList;

        //LOCALDATA
        IAssetProvider assetProvider;
        zaltanix.corebase.IGameStaticModel gameStaticModel;
        zaltanix.corebase.IGameDynamicModel gameDynamicModel;
        InventoryDynamicModel itemWarehouse;
        IWarehouse<Inventory> inventoryWarehouse;

        /// <summary>
        /// Each inner list holds the elements of one row, so the outer list's count is the
        /// scroller's row count.
        /// </summary>
        List<List<CharRarityElement>> splitList;

        Action<string> onClickCallback;

        public void SetData(IAssetProvider _assetProvider, IWarehouse<Inventory> _inventoryWarehouse, List<List<CharRarityElement>> _splitList, Action<string> _onClickCallback)
        {
            splitList = _splitList;
            assetProvider = _assetProvider;
            inventoryWarehouse = _inventoryWarehouse;
            onClickCallback = _onClickCallback;
        }

        #region MENU UI OVERRIDE METHODS
        public override void Initialize()
        {
            scroller.Delegate = this;
            scroller.ScrollbarVisibility = EnhancedScroller.ScrollbarVisibilityEnum.Never;
            if(splitList != null)
            {
                _dataList = new List<CharData>();
                for (int i = 0; i < splitList.Count; i++)
                {
                    var runtimeData = new CharData();
                    runtimeData.data = new CharacterLineWidgetData(assetProvider, inventoryWarehouse, itemWarehouse, splitList[i], onClickCallback);
                    _dataList.Add(runtimeData);
                }
                scroller.ReloadData();
            }
        }

        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            return _dataList.Count;
        }

        /// <summary>
        /// Every row is 286 units tall, whatever its index.
        /// </summary>
        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            return 286;
        }

        public IEnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {

            // Takes a recycled view from the scroller's pool and names it after its data index,
            // e.g. "7" for index 7.
            CharacterLineWidget cellView = scroller.GetCellView(cellViewPrefab) as CharacterLineWidget;
            cellView.name = "" + dataIndex;
            cellView.SetData(_dataList[dataIndex], dataIndex);

            return cellView;
        }

        public override void FreeResources()
        {
            base.FreeResources();
           
        }
        #endregion MENU UI OVERRIDE METHODS

        #region MenuBlocker
        protected override void BlockingMenu() { }
        protected override void UnBlockingMenu() { }
        #endregion MenuBlocker
    }

   /// <summary>
   /// Model wrapping one row's widget data for the scroller; this menu never sets Id.
   /// </summary>
   public class CharData : Zaltanix.Frameworks.MVC.IModel
    {
        public CharacterLineWidgetData data;
        
        public string Id { get; set; }
    }
}
