/*
 * Drives a character screen that switches a transition controller between stats, item info,
 * crafting and skill info panels. Each panel's data is built by a helper class, with its buttons
 * wired back to callbacks here. Selecting an item or skill records the choice and calls
 * RefreshTransition, which pushes the previous item-info or crafting state onto the pastData stack
 * so BackCallback and PostDoCrafting can return to it. Improving an item unequips it, asks the
 * item system to improve it, and on the result re-equips it, rebuilds the item row and reports the
 * change. Item improvement, crafting and skill improvement do nothing when the data is marked
 * external.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Zaltanix.Core.Analytics;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.Items;
using Zaltanix.Rings.RingsCharacter;
using zaltanix.corebase;
using UnityEngine;
using Zenject;
using Rings.System.SkillSystems;

namespace Zaltanix.Rings.UI
{
    public class OneCharCraftingWidget : BaseWidget
    {
        /// <summary>
        /// Supplies the item-info and skill-info panels and is told the new status at the end of
        /// every RefreshTransition.
        /// </summary>
        public OneCharTransitionController transitionController;
        
        public AllItemsWidget allItemsWidget;
        public AllSkillsButtonWidget allSkillWidget;

        /// <summary>
        /// Skill id used to build the SKILLS panel. It is cleared when the skill is deselected.
        /// </summary>
        private string currentSkill;
        /// <summary>
        /// Template id used to build the ITEM_INFO panel and the find popup.
        /// </summary>
        private string currentItem;
        /// <summary>
        /// Resource id used to build the CRAFTING panel. It is set by the craft button and by
        /// restoring history.
        /// </summary>
        private string currentResource;

        /// <summary>
        /// Index into data.currentItems of the selected item, -1 until one is chosen. It is reused
        /// to reopen the item and to play particles on its slot.
        /// </summary>
        private int currentPosition = -1;

        [Inject]
        private IAnalyticsProvider analyticsProvider;

        private OneCharCraftingWidgetData data
        {
            get { return (OneCharCraftingWidgetData) baseData; }
            set { baseData = value; }
        }

        /// <summary>
        /// Set when an improvement request starts and cleared on the error paths and in
        /// ItemImproved. While it is set, another apply is ignored.
        /// </summary>
        private bool improvingItem = false;

        /// <summary>
        /// Carries the unequipped item, its owner and the messages from ApplyCallback to the
        /// ItemImproved callback, so the item can be re-equipped.
        /// </summary>
        private ItemEquipNeeded itemNeeded;

        public override void Initialize(BaseWidgetData _data)
        {
            base.Initialize(_data);
            // Skill buttons are built in both branches. The item row is built only when showItems
            // is true.
            DoSkillWidgets();
            
            if (data.showItems)
            {
                // The history must exist before the first transition that pushes onto it.
                pastData = new Stack<DataStatus>();
                DoAllItems();
                Refresh();
                Enable();
                // Ends in the STATS panel, which through ResetAll also clears history and button
                // highlights.
                OnItemsDesactive();
            }
            else
            {
                OnItemsDesactive();
                allItemsWidget.Disable();
            }
        }

        private void DoSkillWidgets()
        {
            AllSkillsButtonWidgetData allData = new AllSkillsButtonWidgetData(data.staticModel,
                data.characterModel,
                data.mainPlayer,
                data.factory,
                data.assetProvider,
                OnSkillClick,
                OnDesactivateSkill);

            allSkillWidget.Initialize(allData);
        }

        /// <summary>
        /// Entry from the skill buttons. The SKILLS transition never saves the previous panel in
        /// history.
        /// </summary>
        public void OnSkillClick(string _idSkill)
        {
            currentSkill = _idSkill;

            RefreshTransition(OneCharTransitionController.ONECHAR_MENU_STATUS.SKILLS);
        }

        public void OnDesactivateSkill()
        {
            currentSkill = null;

            RefreshTransition(OneCharTransitionController.ONECHAR_MENU_STATUS.STATS);
        }

        private void DoAllItems()
        {
            if (data != null)
            {
                AllItemsWidgetData allData =
                    new AllItemsWidgetData(data.currentItems, data.assetProvider, data.gameStaticModel, data.inventory,
                            data.playerInventory, OnItemActive, OnItemsDesactive, data.characterModel,
                            data.inventoryWarehouse);
                allItemsWidget.Initialize(allData);
                allItemsWidget.Enable();
            }
        }

        /// <summary>
        /// Selecting an item starts a fresh history. currentData is cleared first, so the ITEM_INFO
        /// transition pushes nothing and the new item info is the only state.
        /// </summary>
        private void OnItemActive(int _position)
        {
            currentPosition = _position;
            currentData = null;
            pastData = new Stack<DataStatus>();
            // _position must be a valid index into currentItems.
            currentItem = data.currentItems[_position];
            RefreshTransition(OneCharTransitionController.ONECHAR_MENU_STATUS.ITEM_INFO);
        }

        /// <summary>
        /// Also clears improvingItem, so calling ResetAll while a request is pending re-enables
        /// applying.
        /// </summary>
        private void ResetAll()
        {
            improvingItem = false;
            currentData = null;
            pastData = new Stack<DataStatus>();
            allItemsWidget.ResetButtons();
            allSkillWidget.ResetButtons();
        }

        #region callbacks

        private void OnItemsDesactive()
        {
            currentItem = null;

            RefreshTransition(OneCharTransitionController.ONECHAR_MENU_STATUS.STATS);
        }

        private void OnSkillDesactive()
        {
            currentSkill = null;

            RefreshTransition(OneCharTransitionController.ONECHAR_MENU_STATUS.STATS);
        }

        private void FindCallback()
        {
            // The find action is ignored while the tutorial runs. Otherwise it opens the item info
            // popup only when canFind is set.
            if (Zaltanix.Tasks.TaskInitTutorial.TutorialRunnig)
                return;
            
            BaseMenuUI baseMenu = MenuProvider.GetMenu<BaseMenuUI>(TYPE_MENU.OneCharMenuUI);

            if (data.canFind)
            {
                MenuProvider.EnableItemInfoPopup(currentItem);
            }
        }
        
        /// <summary>
        /// Snapshot of the character, the item and the messages needed to finish an improvement
        /// once the item system reports back.
        /// </summary>
        public class ItemEquipNeeded
        {
            public RingsCharacterModel charItem;
            public Item itemEquip;
            public List<String> messages;
        }
        
        private void ApplyCallback(RingsCharacterModel _char, Item _item, Inventory _resourcesInventory, List<String> _messages)
        {
            // Ignored for external data and while an improvement is pending.
            if (data.external || improvingItem)
                return;
            
            improvingItem = true;
            
            
            CraftAreaItemInfoWidget craftAreaItemInfo = transitionController.craftAreaItemInfo;

            // A missing item-info panel, or one whose CanApply check fails, gives a generic error
            // popup. The guard is cleared so the player can retry.
            if (craftAreaItemInfo == null || !craftAreaItemInfo.CanApply())
            {
                BaseMenuUI baseMenu = MenuProvider.GetMenu<BaseMenuUI>(TYPE_MENU.OneCharMenuUI);

                string title = LanguageWrapper.Get("ME_ERROR_ITEM_IMPROVE_TITLE", LanguageSheetType.MESSAGES);
                string desc = LanguageWrapper.Get("ME_ERROR_ITEM_IMPROVE_MSG", LanguageSheetType.MESSAGES);

                MenuProvider.EnablePopup(title, desc);
                improvingItem = false;
                return;
            }

            // Items at or above the maximum level from WidgetHelpers get a max-level popup instead
            // of an improvement request.
            int maxLevelOfItem = WidgetHelpers.GetMaxLevel(_item.Id, data.characterModel, data.inventoryWarehouse);

            Debug.LogError("LEVEL: " + _item.Level + " MAX " + maxLevelOfItem);

            if (_item.Level >= maxLevelOfItem)
            {
                Debug.LogError("MAXLEVEL");
                BaseMenuUI baseMenu = MenuProvider.GetMenu<BaseMenuUI>(TYPE_MENU.OneCharMenuUI);

                string title = LanguageWrapper.Get("ME_ERROR_ITEM_MAX_LEVEL_TITLE", LanguageSheetType.MESSAGES);
                string desc = LanguageWrapper.Get("ME_ERROR_ITEM_MAX_LEVEL_MSG", LanguageSheetType.MESSAGES);

                MenuProvider.EnablePopup(title, desc);
                improvingItem = false;
                return;
            }

            // Particles on the selected slot start before the result is known.
            allItemsWidget.EnableLevelUpParticlesItemWidget(currentPosition);
            
            // The item is taken off here and put back in ItemImproved, on success and on failure
            // alike.
            _char.UnEquipitem(_item);
            
            itemNeeded = new ItemEquipNeeded();
            itemNeeded.charItem = _char;
            itemNeeded.itemEquip = _item;
            itemNeeded.messages = _messages;

            // The item system reports the outcome through ItemImproved.
            data.itemSystem.ImproveItemWithKongregate(_item.Id, _resourcesInventory, ItemImproved);

            if (AudioCollection._instance != null)
                AudioCollection._instance.Play("summon_finish");
        }

        private void ItemImproved(bool _success)
        {
            // On success this sends an analytics event, re-equips the item, rebuilds the item row,
            // passes the messages to itemModifiedCallback, and resets. It then reopens the item or
            // falls back to stats.
            if (_success)
            {
                DesignEvent eventData = new DesignEvent("CHARACTER:SLOT:APPLY");
                analyticsProvider.SendEvent(eventData);
                if (itemNeeded != null)
                {
                    itemNeeded.charItem.EquipItem(itemNeeded.itemEquip);
                }

                DoAllItems();

                if (data != null)
                {
                    if (data.itemModifiedCallback != null)
                        data.itemModifiedCallback(itemNeeded.messages);
                }

                ResetAll();

                if (data != null)
                {
                    // Panel data is built with null callbacks only to read canApply. If the item
                    // can still be applied the player lands back on its info through
                    // OnItemActive(currentPosition); otherwise stats is shown.
                    CraftAreaItemInfoWidgetData cdata = CraftAreaItemInfoWidgetHelper.GetData(data.canFind, 
                        data.assetProvider, 
                        data.mainPlayer, 
                        data.inventoryWarehouse, 
                        data.gameStaticModel, 
                        data.inventory, 
                        data.characterModel, 
                        itemNeeded.itemEquip.TemplateId,
                        null,null,null,null,data.external);

                    if (cdata.canApply)
                    {
                        OnItemActive(currentPosition);
                    }
                    else
                    {
                        RefreshTransition(OneCharTransitionController.ONECHAR_MENU_STATUS.STATS);
                    }
                }
            }
            else if (itemNeeded != null)
            {
                // On failure the item is only re-equipped. No popup is shown here.
                itemNeeded.charItem.EquipItem(itemNeeded.itemEquip);
            }

            // Cleared last for both outcomes. On success ResetAll has already cleared it.
            improvingItem = false;
        }


        private void GoMenuCraftCallback(string _resourceID)
        {
            currentResource = _resourceID;
            RefreshTransition(OneCharTransitionController.ONECHAR_MENU_STATUS.CRAFTING);
        }

        /// <summary>
        /// Resets, then reopens the selected position's item info if the given item can still be
        /// applied, otherwise shows stats.
        /// </summary>
        private void CloseItemInfoPopup(string _itemID)
        {
            Debug.LogError("CloseItemInfoPopup");
            ResetAll();

            CraftAreaItemInfoWidgetData cdata = CraftAreaItemInfoWidgetHelper.GetData(data.canFind, data.assetProvider, 
                data.mainPlayer, data.inventoryWarehouse, data.gameStaticModel, data.inventory, data.characterModel, _itemID, null, null, null, null,data.external);
            if (cdata.canApply)
            {
                OnItemActive(currentPosition);
            }
            else
            {
                RefreshTransition(OneCharTransitionController.ONECHAR_MENU_STATUS.STATS);
            }
        }

        /// <summary>
        /// Crafts the resource, then restores the previous panel through PostDoCrafting. External
        /// data skips both steps.
        /// </summary>
        private void DoCrafting(string _resourceID, Inventory _playerInventory)
        {
            if (data.external)
            {
                return;
            }
            
            data.itemSystem.CraftItem(_resourceID, _playerInventory);
            PostDoCrafting();
        }

        /// <summary>
        /// Pops one saved state and copies its resourceID into currentResource. It then uses the
        /// status-only overload, so the panel data is rebuilt from the current fields and the
        /// present state is pushed back onto history. With an empty history only ResetAll runs, and
        /// the panel is left as it is.
        /// </summary>
        private void PostDoCrafting()
        {
            // if we came back, we recover that context
            if (pastData != null && pastData.Count > 0)
            {
                DataStatus pastDataToDo = pastData.Pop();
                // Crafting and item info are the only states ever pushed, so these two cases cover
                // the whole history.
                switch (pastDataToDo.status)
                {
                    case OneCharTransitionController.ONECHAR_MENU_STATUS.CRAFTING:
                        CraftAreaCraftingWidgetData widgetCraftingData =
                            (CraftAreaCraftingWidgetData) pastDataToDo.data;

                        if (widgetCraftingData != null)
                        {
                            currentResource = widgetCraftingData.resourceID;
                        }
                        else
                        {
                            Debug.LogError("widgetCraftingData NULL");
                        }
                        break;
                    case OneCharTransitionController.ONECHAR_MENU_STATUS.ITEM_INFO:
                        CraftAreaItemInfoWidgetData widgetItemData = (CraftAreaItemInfoWidgetData) pastDataToDo.data;

                        if (widgetItemData != null)
                        {
                            currentResource = widgetItemData.resourceID;
                        }
                        else
                        {
                            Debug.LogError("widgetItemData NULL");
                        }
                        break;
                }

                RefreshTransition(pastDataToDo.status);
            }
            else
            {
                ResetAll();
            }
        }

        private void OnImproveSkill(string _idSkill, bool _blocked)
        {
            if (data.external)
            {
                return;
            }
            
            // Stored for SkillImproved, which receives only a success flag.
            currentSkillBlockStatus = _blocked;
            currentSkillID = _idSkill;
            data.skillSystem.ImproveSkill(_idSkill, data.characterModel.Id, data.factory, SkillImproved);

            if (AudioCollection._instance != null)
                AudioCollection._instance.Play("summon_finish");
        }

        /// <summary>
        /// Skill id whose button SkillImproved animates.
        /// </summary>
        private string currentSkillID;
        /// <summary>
        /// Whether the request was for a blocked skill, which changes the analytics event name.
        /// </summary>
        private bool currentSkillBlockStatus;

        private void SkillImproved(bool _result)
        {
            if (!_result)
            {
                string title = LanguageWrapper.Get("ME_ERROR_ITEM_IMPROVE_TITLE", LanguageSheetType.MESSAGES);
                string desc = LanguageWrapper.Get("ME_ERROR_ITEM_IMPROVE_MSG", LanguageSheetType.MESSAGES);

                MenuProvider.EnablePopup(title, desc);
            }
            else
            {
                bool isBlocked = currentSkillBlockStatus;

                // For example, a blocked skill reports "CHARACTER:SKILL:UNBLOCK" and an unblocked
                // one "CHARACTER:SKILL:IMPROVE".
                string eventName = isBlocked ? "CHARACTER:SKILL:UNBLOCK" : "CHARACTER:SKILL:IMPROVE";
                
                DesignEvent eventData = new DesignEvent(eventName);
                analyticsProvider.SendEvent(eventData);
            }

            // Runs for success and failure alike. Afterwards the skill buttons are rebuilt and the
            // screen returns to stats.
            allSkillWidget.PlayEffectButton(currentSkillID);

            ResetAll();
            DoSkillWidgets();
            RefreshTransition(OneCharTransitionController.ONECHAR_MENU_STATUS.STATS);
        }


        /// <summary>
        /// Pops one state and replays it with its saved data through the DataStatus overload, which
        /// pushes nothing. With an empty history it resets and shows stats.
        /// </summary>
        private void BackCallback()
        {
            if (pastData != null && pastData.Count > 0)
            {
                DataStatus pastDataToDo = pastData.Pop();
                RefreshTransition(pastDataToDo);
            }
            else
            {
                ResetAll();
                RefreshTransition(OneCharTransitionController.ONECHAR_MENU_STATUS.STATS);
            }
        }

        /// <summary>
        /// Pairs panel data with its status so an earlier panel can be shown again with the same
        /// data.
        /// </summary>
        public class DataStatus
        {
            public BaseWidgetData data;
            public OneCharTransitionController.ONECHAR_MENU_STATUS status;

            public DataStatus(BaseWidgetData _data, OneCharTransitionController.ONECHAR_MENU_STATUS _status)
            {
                data = _data;
                status = _status;
            }
        }

        /// <summary>
        /// History of earlier panels. Only the ITEM_INFO and CRAFTING transitions push onto it.
        /// </summary>
        public Stack<DataStatus> pastData;
        /// <summary>
        /// The state pushed by the next ITEM_INFO or CRAFTING transition. SKILLS and STATS set it
        /// to null, so they never enter history.
        /// </summary>
        public DataStatus currentData;

        /// <summary>
        /// Restores a saved state without building new data or pushing history. currentData is set
        /// afterwards so a later transition can save it again.
        /// </summary>
        private void RefreshTransition(DataStatus _dataStatus)
        {
            RefreshTransition(_dataStatus.status, _dataStatus.data);
            currentData = _dataStatus;
        }

        /// <summary>
        /// Initializes the panel matching the status with the given data, then informs the
        /// controller.
        /// </summary>
        private void RefreshTransition(OneCharTransitionController.ONECHAR_MENU_STATUS _newStatus, BaseWidgetData _data)
        {
            switch (_newStatus)
            {
                case OneCharTransitionController.ONECHAR_MENU_STATUS.ITEM_INFO:
                    CraftAreaItemInfoWidget craftAreaItemInfo = transitionController.craftAreaItemInfo;

                    if (craftAreaItemInfo != null)
                    {
                        craftAreaItemInfo.Initialize(_data);
                    }

                    break;
                case OneCharTransitionController.ONECHAR_MENU_STATUS.CRAFTING:
                    // The crafting case initializes no panel. Only the controller's status update
                    // below runs.
                    CraftAreaCraftingWidget craftAreaCraftingWidget = null;

                    if (craftAreaCraftingWidget != null)
                    {
                        craftAreaCraftingWidget.Initialize(_data);
                    }

                    break;
                case OneCharTransitionController.ONECHAR_MENU_STATUS.SKILLS:
                    CraftAreaSkillInfoWidget craftAreaSkillInfo = transitionController.craftAreaSkillInfo;

                    if (craftAreaSkillInfo != null)
                    {
                        craftAreaSkillInfo.Initialize(_data);
                    }

                    break;
                case OneCharTransitionController.ONECHAR_MENU_STATUS.STATS:
                    // Every switch to stats clears history, so Back from stats only resets again.
                    ResetAll();
                    break;
            }

            transitionController.UpdateData(_newStatus);
        }

        /// <summary>
        /// Builds fresh panel data from currentItem, currentResource or currentSkill. For example,
        /// opening crafting from item info pushes the item-info state, so Back returns to it with
        /// its saved data.
        /// </summary>
        private void RefreshTransition(OneCharTransitionController.ONECHAR_MENU_STATUS _newStatus)
        {
            switch (_newStatus)
            {
                case OneCharTransitionController.ONECHAR_MENU_STATUS.ITEM_INFO:
                    // The previous panel is saved before currentData is replaced below.
                    if (currentData != null)
                    {
                        pastData.Push(currentData);
                    }

                    CraftAreaItemInfoWidgetData cdata =
                        CraftAreaItemInfoWidgetHelper.GetData(
                                data.canFind,
                                data.assetProvider,
                                data.mainPlayer, 
                                data.inventoryWarehouse,
                                data.gameStaticModel, data.inventory,
                                data.characterModel,
                                currentItem,
                                FindCallback,
                                ApplyCallback,
                                GoMenuCraftCallback,
                                BackCallback,
                                data.external);
                    
                    RefreshTransition(_newStatus, cdata);
                    // Set after the inner call, so the next ITEM_INFO or CRAFTING transition
                    // pushes this state.
                    currentData = new DataStatus(cdata, _newStatus);
                    break;
                case OneCharTransitionController.ONECHAR_MENU_STATUS.CRAFTING:
                    if (currentData != null)
                    {
                        pastData.Push(currentData);
                    }

                    CraftAreaCraftingWidgetData wdata = CraftAreaCraftingWidgetHelper.GetData(
                    data.assetProvider, data.mainPlayer, data.inventoryWarehouse, data.gameStaticModel,
                    currentResource,
                    DoCrafting,
                    GoMenuCraftCallback,
                    BackCallback);
                    
                    RefreshTransition(_newStatus, wdata);
                    currentData = new DataStatus(wdata, _newStatus);
                    break;
                case OneCharTransitionController.ONECHAR_MENU_STATUS.SKILLS:
                    CraftAreaSkillInfoWidgetData sdata = CraftAreaSkillInfoWidgetHelper.GetData(
                            data.assetProvider,
                            data.characterModel,
                            data.staticModel,
                            currentSkill,
                            data.factory,
                            OnSkillDesactive,
                            OnImproveSkill, 
                            data.ringsGameModel,data.inventoryWarehouse, data.mainPlayer, data.external);
                    // Cleared, so skill info is never saved in history.
                    currentData = null;
                    RefreshTransition(_newStatus, sdata);
                    break;
                case OneCharTransitionController.ONECHAR_MENU_STATUS.STATS:
                    currentData = null;
                    RefreshTransition(_newStatus, null);
                    break;
            }
        }

        #endregion

        public override void Refresh()
        {
        }

        protected override void BlockingWidget()
        {
        }
        
        protected override void UnBlockingWidget()
        {
        }

        public override void FreeResources()
        {
            // Also frees both child button rows.
            base.FreeResources();
            allSkillWidget.FreeResources();
            allItemsWidget.FreeResources();
        }
    }

    /// <summary>
    /// Bundles the models, systems and callbacks the widget needs. When a character is given, its
    /// constructor derives the item list from the character's first inventory.
    /// </summary>
    public class OneCharCraftingWidgetData : BaseWidgetData
    {
        public RingsItemSystem itemSystem;
        public SkillSystem skillSystem;
        public IAssetProvider assetProvider;
        public RingsCharacterModel characterModel;
        public RingsCharacterStaticModel staticModel;
        public IWarehouse<Inventory> inventoryWarehouse;
        public IGameStaticModel gameStaticModel;
        public IGameDynamicModel gameDynamicModel;
        public List<string> currentItems;
        public RingsCharacterDynamicModel mainPlayer;
        public Inventory inventory;
        public Action<List<string>> itemModifiedCallback;
        public Zaltanix.Rings.Base.RingsGameStaticModel ringsGameModel;
        public ModelFactory factory;
        public bool canFind;
        public bool external;

        public OneCharCraftingWidgetData(RingsCharacterModel _characterModel,
            RingsCharacterStaticModel _staticModel,
            RingsCharacterDynamicModel _mainPlayer,
            IWarehouse<Inventory> _inventoryWarehouse,
            IGameStaticModel _gameStaticModel,
            IAssetProvider _assetProvider,
            RingsItemSystem _itemSystem,
            SkillSystem _skillSystem,
            Action<List<string>> _itemModifiedCallback, 
            ModelFactory _factory, 
            RingsGameStaticModel _ringsGameModel,
            bool _canFind,
            bool _external)
        {
            external = _external;
            canFind = _canFind;
            factory = _factory;
            itemModifiedCallback = _itemModifiedCallback;
            itemSystem = _itemSystem;
            skillSystem = _skillSystem;
            assetProvider = _assetProvider;
            characterModel = _characterModel;
            staticModel = _staticModel;
            inventoryWarehouse = _inventoryWarehouse;
            gameStaticModel = _gameStaticModel;
            mainPlayer = _mainPlayer;
            ringsGameModel = _ringsGameModel;
            // Without a character, inventory and currentItems stay null and showItems is false.
            if (characterModel != null)
            {
                GetItems();
            }
        }

        /// <summary>
        /// Looked up in the warehouse under "CRAFTING" on every read.
        /// </summary>
        public Inventory playerInventory
        {
            get
            {
                Inventory inventory = inventoryWarehouse.Find("CRAFTING");
                return inventory;
            }
        }

        public bool showItems
        {
            // The item row needs both a character and an item list.
            get { return characterModel != null && currentItems != null; }
        }

        private void GetItems()
        {
            // Only the first inventory id is read. If there are no ids, currentItems stays null.
            if (characterModel.InventoriesIDs.Length > 0)
            {
                string inventoryID = characterModel.InventoriesIDs[0];
                inventory = inventoryWarehouse.Find(inventoryID);
                if (inventory != null)
                {
                    // Stores template ids in inventory order. The widget's selected position
                    // indexes this list.
                    currentItems = new List<string>();
                    List<Item> items = inventory.GetItems();
                    for (int i = 0; i < items.Count; i++)
                    {
                        currentItems.Add(items[i].TemplateId);
                    }
                }
                else
                {
                    currentItems = null;
                }
            }
        }
    }
}
