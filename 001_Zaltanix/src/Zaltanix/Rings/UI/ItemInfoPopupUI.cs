/*
 * Shows one craftable item or memory with its name, description, epilogue, first stat, up to two
 * ingredient widgets, the levels where it can be found, and single and x10 synthesize buttons.
 * Initialize first loads craftingWidgetData through CraftAreaCraftingWidgetHelper, and every later
 * step reads that data. isMemory picks both the inventory ("MEMORIES" or "CRAFTING") and the
 * particle pair that plays. Clicking an ingredient pushes the current popup data onto a stack and
 * reopens the popup for that ingredient; the back button pops the stack to return. A craft request
 * blocks both buttons until RingsItemSystem reports back, and on success the popup is reopened for
 * the same item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using zaltanix.corebase;
using zaltanix.coreserver.controllers;
using zaltanix.kernel;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Kongregate.Analytics.Collectors;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.Items;
using Zaltanix.Rings.RingsCharacter;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zaltanix.Rings.UI
{
    /// <summary>
    /// Parameters for opening the popup: the item id, whether it lives in the memories inventory,
    /// and an optional close callback.
    /// </summary>
    public class ItemInfoPopupData : BasePopupData
    {
        public string idItem;
        public Action closeCallback;
        public bool isMemory;

        public ItemInfoPopupData(string _idItem, bool _isMemory, Action _closeCallback = null)
        {
            isMemory = _isMemory;
            closeCallback = _closeCallback;
            idItem = _idItem;
        }
    }

    public class ItemInfoPopupUI : BasePopupUI
    {
        [Inject] public KernelSettings settings;
        [Inject] private ServerTimeController serverTimeController;
        [Inject(Id = "localplayer")] private IGameDynamicModel _iGameDynamicModel;
        [Inject] private IAssetProvider _assetProvider;
        [Inject] private RingsItemSystem _itemSystem;
        [Inject] private IWarehouse<Inventory> _inventoryWarehouse;
        [Inject] private IGameStaticModel _gameStaticModel;

        public ActiveColorButtonWidget sintetizeButton;
        public ActiveColorButtonWidget sintetizeX10Button;
        public TMP_Text titleLabel;
        public TMP_Text descriptionLabel;
        public TMP_Text epilogueLabel;
        public TMP_Text statLabel;
        public ItemWidget mainItem;
        public ItemWidget resourceItem;
        public ItemWidget resource2Item;
        
        public GameObject resourcesGO;
        public List<LevelInfoWidget> levelInfoWidgets;

        public Button backButton;
        [Inject] private NavActionsCollector navCollector;
        
        private CraftAreaCraftingWidgetData craftingWidgetData;

        /// <summary>
        /// History for drilling into ingredients: GoNextItem pushes the current data and GoBackItem
        /// pops it. ResetListData replaces the stack with an empty one.
        /// </summary>
        private Stack<ItemInfoPopupData> listData = new Stack<ItemInfoPopupData>();
        public ParticleSystem sintetizeParticlesItem;
        public ParticleSystem finalSintetizeParticlesItem;
        public ParticleSystem sintetizeParticlesMemory;
        public ParticleSystem finalSintetizeParticlesMemory;

        private static bool done = false;
        
        /// <summary>
        /// Typed view of the base popup's data. It is cast on each access, so baseData must hold an
        /// ItemInfoPopupData.
        /// </summary>
        private ItemInfoPopupData data
        {
            get => (ItemInfoPopupData)baseData;
            set => baseData = value;
        }

        public Color activeColor => ConfigUI.GetButtonActiveButton();
        public Color desactiveColor => ConfigUI.GetButtonDesactiveButton();

        private RingsGameDynamicModel _gameDynamicModel => (RingsGameDynamicModel) _iGameDynamicModel;

        private RingsCharacterDynamicModel _mainPlayer =>
                        (RingsCharacterDynamicModel) _gameDynamicModel.GetMainCharacter();

        public RingsGameStaticModel ringsModel => (RingsGameStaticModel) _gameStaticModel;
        
        /// <summary>
        /// Looked up through the warehouse on every access, so it follows whatever data.isMemory is
        /// at the time of the call.
        /// </summary>
        public Inventory playerInventory
        {
            get
            {
                string inventoryType = data.isMemory ? "MEMORIES" : "CRAFTING";
                Inventory inv = _inventoryWarehouse.Find(inventoryType);
                return inv;
            }
        }

        /// <summary>
        /// The start and final particle systems are chosen on each access from data.isMemory,
        /// matching the inventory choice.
        /// </summary>
        public ParticleSystem sintetizeParticles
        {
            get
            {
                if (data.isMemory)
                    return sintetizeParticlesMemory;
                return sintetizeParticlesItem;
            }
        }

        public ParticleSystem finalSintetizeParticles
        {
            get
            {
                if (data.isMemory)
                    return finalSintetizeParticlesMemory;
                return finalSintetizeParticlesItem;
            }
        }

        public void ResetListData()
        {
            listData = new Stack<ItemInfoPopupData>();
        }

        public override bool CanOpen()
        {
            // The popup refuses to open while a battle scene is active.
            return !isInBattleScene;
        }

        public override void Initialize()
        {
            base.Initialize();

            if (backButton != null)
            {
                // Clearing the listeners first keeps repeated Initialize calls from stacking up
                // GoBackItem handlers.
                backButton.onClick.RemoveAllListeners();
                backButton.onClick.AddListener(GoBackItem);
                // The back button appears only when there is an earlier item to return to.
                backButton.gameObject.SetActive(listData.Count > 0);
            }

            // DoInitData must run before the button and refresh steps, because they all read
            // craftingWidgetData.
            ResetParticles();
            DoInitData();
            DoSintetizeButton();
            DoSintetizeButtonX10();
            Refresh();
            RefreshInfo();
            RefreshLevels();
        }

        private void DoSintetizeButton()
        {
            string text = LanguageWrapper.Get("BU_SINTETIZE_BUTTON", LanguageSheetType.BUILDER);
            // The button starts active or inactive based on canCraftResource and, when pressed,
            // calls DoSintetize with the item id.
            ActiveColorButtonWidgetData _data = new ActiveColorButtonWidgetData(craftingWidgetData.canCraftResource,
                    this.activeColor,
                    this.desactiveColor,
                    text,
                    this.data.idItem,
                    null,
                    this.DoSintetize);
            sintetizeButton.Initialize(_data);
        }

        private void DoSintetizeButtonX10()
        {
            string text = LanguageWrapper.Get("BU_SINTETIZE_X10_BUTTON", LanguageSheetType.BUILDER);
            // Works like the single button but is enabled by canCraftX10Resource and wired to
            // DoSintetizeX10.
            ActiveColorButtonWidgetData _data = new ActiveColorButtonWidgetData(craftingWidgetData.canCraftX10Resource,
                    this.activeColor,
                    this.desactiveColor,
                    text,
                    this.data.idItem,
                    null,
                    this.DoSintetizeX10);
            sintetizeX10Button.Initialize(_data);
        }

        private void DoInitData()
        {
            craftingWidgetData =
                    CraftAreaCraftingWidgetHelper.GetData(_assetProvider, _mainPlayer, _inventoryWarehouse, _gameStaticModel, data.idItem, null, null, null, data.isMemory);
        }

        private void DoSintetizeX10(string _idItem)
        {
            // Checks the flag computed at Initialize, so a press does nothing if the x10 craft was
            // not possible then.
            if (craftingWidgetData.canCraftX10Resource)
            {
                KongregateAPI.GetAPI().Analytics.AddEvent("nav_actions", navCollector.Collect("Sintetize", "Item Infopopup", "Sintetize item 10x"));
   
                // Both buttons stay blocked until OnCrafted runs, so a second craft cannot start
                // while one is pending.
                sintetizeButton.BlockWidget();
                sintetizeX10Button.BlockWidget();
                // The same call as the single craft, with a count of 10; OnCrafted receives the
                // result.
                _itemSystem.CraftItem(data.idItem, playerInventory, OnCrafted, 10);
                if (AudioCollection._instance != null)
                {
                    AudioCollection._instance.Play("summon_finish");
                }
                
                // The start particles play right after the request is sent, while the result is
                // still pending.
                if (sintetizeParticles != null)
                {
                    sintetizeParticles.gameObject.SetActive(true);
                    sintetizeParticles.Play(true);
                }
            }
        }

        private void DoSintetize(string _idItem)
        {
            if (craftingWidgetData.canCraftResource)
            {
                KongregateAPI.GetAPI().Analytics.AddEvent("nav_actions", navCollector.Collect("Sintetize", "Item Infopopup", "Sintetize item"));
                
                sintetizeButton.BlockWidget();
                sintetizeX10Button.BlockWidget();
                // Uses CraftItem's default count; playerInventory picks MEMORIES or CRAFTING from
                // data.isMemory.
                _itemSystem.CraftItem(data.idItem, playerInventory, OnCrafted);
                if (AudioCollection._instance != null)
                {
                    AudioCollection._instance.Play("summon_finish");
                }
                
                if (sintetizeParticles != null)
                {
                    sintetizeParticles.gameObject.SetActive(true);
                    sintetizeParticles.Play(true);
                }
            }
        }

        private void DoOnCraftedSuccess()
        {
            if (AudioCollection._instance != null)
            {
                AudioCollection._instance.Play("summon_finish");
            }
            if (finalSintetizeParticles != null)
            {
                finalSintetizeParticles.gameObject.SetActive(true);
                finalSintetizeParticles.Play(true);
            }
            // Passes ResetMenu to LaunchFunction together with the final particles' main duration,
            // tying the reset to the length of that effect.
            LaunchFunction(finalSintetizeParticles.main.duration, ResetMenu);
        }

        private void OnCrafted(bool _success)
        {
            if (_success)
            {
                // If the start effect is still playing, its duration is passed to LaunchFunction
                // ahead of the success effect; otherwise the success effect starts at once.
                if (sintetizeParticles.isPlaying)
                {
                    LaunchFunction(sintetizeParticles.main.duration, DoOnCraftedSuccess);
                }
                else
                {
                    DoOnCraftedSuccess();
                }
                
            }
            else
            {
                // On failure, only the buttons are released and the particle objects are left as
                // they are.
                sintetizeButton.UnBlockWidget();
                sintetizeX10Button.UnBlockWidget();
            }
        }

        private void ResetParticles()
        {
            // Hides all four systems regardless of isMemory, so neither pair stays visible after a
            // switch between item and memory.
            sintetizeParticlesItem.gameObject.SetActive(false);
            finalSintetizeParticlesItem.gameObject.SetActive(false);
            sintetizeParticlesMemory.gameObject.SetActive(false);
            finalSintetizeParticlesMemory.gameObject.SetActive(false);
        }

        private void ResetMenu()
        {
            ResetParticles();
            sintetizeButton.UnBlockWidget();
            sintetizeX10Button.UnBlockWidget();
            // Reopens the popup through MenuProvider with the same item id and memory flag, after
            // the buttons have been released.
            MenuProvider.EnableItemInfoPopup(data.idItem, null, null, data.isMemory);
        }

        public override void FreeResources()
        {
            //On free resources, if current menu is oneCharMenu reset menu to update the crafting button!
            if (MenuProvider.currentMenu != null)
            {
                // The current menu is matched by element name and then cast; the null check covers
                // a name match on a different type.
                if (MenuProvider.currentMenu.uiElement.elementName.Equals(TYPE_MENU.OneCharMenuUI.ToString()))
                {
                    OneCharMenuUI charMenu = MenuProvider.currentMenu as OneCharMenuUI;
                    if (charMenu != null)
                    {
                        charMenu.RestartMenu();
                    }
                }
            }
            base.FreeResources();
        }

        private void OnClickItemWidget(string _idItem)
        {
            GoNextItem(_idItem);
        }

        private void GoNextItem(string _idItem)
        {
            // The current data is saved before the popup is reopened, so GoBackItem can restore
            // it.
            listData.Push(data);
            // Ingredients always open with isMemory false, so they are looked up in the CRAFTING
            // inventory.
            MenuProvider.EnableItemInfoPopup(_idItem, null, null, false);
        }

        private string GetItemName()
        {
            // The name key is resourceID plus "_NAME", uppercased; the description and epilogue
            // below build their keys from definitionKey instead, for example definitionKey +
            // "_DESCRIPTION".
            return LanguageWrapper.Get(craftingWidgetData.resourceID + "_NAME", LanguageSheetType.ITEMS).ToUpper();
        }

        private string GetItemDescription()
        {
            return LanguageWrapper.Get(craftingWidgetData.definitionKey + "_DESCRIPTION", LanguageSheetType.ITEMS);
        }

        private string GetItemEpilogue()
        {
            return LanguageWrapper.Get(craftingWidgetData.definitionKey + "_EPILOGUE", LanguageSheetType.ITEMS);
        }

        private string GetItemStats()
        {
            if (craftingWidgetData.statsModified != null && craftingWidgetData.statsModified.Count > 0)
            {
                // Returns inside the loop, so only the first entry the dictionary yields is shown;
                // with no stats the result is an empty string.
                foreach (KeyValuePair<string, StatValue> stat in craftingWidgetData.statsModified)
                {
                    StatWidgetData _data = StatWidgetHelper.GetData(_assetProvider, stat.Key, stat.Value);
                    return _data.GetAllText();
                }
            }

            return string.Empty;
        }

        private void GoBackItem()
        {
            // If there is history, the previous item's data is reopened; if not, the popup goes
            // back to its menu.
            if (listData.Count > 0)
            {
                ItemInfoPopupData _data = listData.Pop();
                MenuProvider.EnableItemPopup(_data);
            }
            else
            {
                GoBackMenu();
            }
        }

        private void RefreshLevels()
        {
            // With no level list, the method returns before touching any level widget.
            if (craftingWidgetData.findInLevels == null)
            {
                return;
            }

            int ActiveLevelInfoWidgets = 0;
            foreach (string keyLevel in craftingWidgetData.findInLevels)
            {
                // Widgets are filled in order, and only for levels whose levelInfo resolves;
                // levels beyond the widget count are ignored. For example, 4 widgets and 3 levels
                // with one unresolved fill widgets 0 and 1 and disable widgets 2 and 3.
                if (ActiveLevelInfoWidgets < levelInfoWidgets.Count)
                {
                    LevelInfoWidgetData _data = new LevelInfoWidgetData(keyLevel,
                            _gameDynamicModel,
                            serverTimeController,
                            _assetProvider,
                            ringsModel,
                            OnClickWidget);
                    
                    if (_data.levelInfo != null)
                    {
                        levelInfoWidgets[ActiveLevelInfoWidgets].Initialize(_data);
                        levelInfoWidgets[ActiveLevelInfoWidgets].Enable();
                        ActiveLevelInfoWidgets++;
                    }
                }
            }

            // Disables every widget after the last one filled.
            for (int i = ActiveLevelInfoWidgets; i < levelInfoWidgets.Count; i++)
            {
                levelInfoWidgets[i].Disable();
            }
        }

        private void OnClickWidget(string _keyLevel)
        {
            // In a battle scene, a message popup is shown instead of navigating.
            if (isInBattleScene)
            {
                string _title = LanguageWrapper.Get("ME_ITEMINFO_BATTLE_SCENE_TITLE", LanguageSheetType.MESSAGES);
                string _msg = LanguageWrapper.Get("ME_ITEMINFO_BATTLE_SCENE_MSG", LanguageSheetType.MESSAGES);
                MenuProvider.EnablePopup(_title, _msg);
                return;
            }

            ChapterMenuUI chapterMenuUI = MenuProvider.GetMenu<ChapterMenuUI>(TYPE_MENU.ChapterMenuUI);

            if (chapterMenuUI != null)
            {
                // The chapter menu is set up first, then this popup goes back and the chapter menu
                // is opened, in that order.
                chapterMenuUI.Setup(ConfigGeneral.GetLevelInfo(_keyLevel));
                GoBackMenu();
                MenuProvider.GoNextMenu(chapterMenuUI);
            }
        }

        private void RefreshInfo()
        {
            titleLabel.text = GetItemName();
            descriptionLabel.text = GetItemDescription();
            epilogueLabel.text = GetItemEpilogue();
            statLabel.text = GetItemStats();
        }

        private void Refresh()
        {
            ItemWidgetData resourceData;
            // The main widget shows the item with the amount the player owns and is blocked, so it
            // cannot be clicked.
            resourceData = new ItemWidgetData(craftingWidgetData.resourceID,
                    GetItemName().ToUpper(),
                    craftingWidgetData.myResourceAmount.ToString(),
                    false,
                    true,
                    Color.white,
                    Color.white,
                    craftingWidgetData.resourceID,
                    craftingWidgetData.spriteIcon,
                    craftingWidgetData.spriteRareIcon, null);

            mainItem.Initialize(resourceData);
            mainItem.BlockWidget();

            resourcesGO.SetActive(true);
            // An ingredient slot is shown only if its materialID is not "none", and the second
            // slot is checked only when the first is shown. Clicking either slot calls
            // OnClickItemWidget to open that material.
            if (craftingWidgetData.matsAmount.Count > 0 && !craftingWidgetData.matsAmount[0].materialID.Equals("none"))
            {
                MaterialAmount mat = craftingWidgetData.matsAmount[0];
                string matName = LanguageWrapper.Get(mat.materialID + "_NAME", LanguageSheetType.ITEMS).ToUpper();
                resourceData = new ItemWidgetData(mat,
                        matName,
                        true,
                        Color.white,
                        Color.white,
                        OnClickItemWidget);

                resourceItem.Initialize(resourceData);
                resourceItem.Enable();

                if (craftingWidgetData.matsAmount.Count > 1 && !craftingWidgetData.matsAmount[1].materialID.Equals("none"))
                {
                    mat = craftingWidgetData.matsAmount[1];
                    matName = LanguageWrapper.Get(mat.materialID + "_NAME", LanguageSheetType.ITEMS).ToUpper();
                    resourceData = new ItemWidgetData(mat,
                            matName,
                            true,
                            Color.white,
                            Color.white,
                            OnClickItemWidget);

                    resource2Item.Initialize(resourceData);
                    resource2Item.Enable();
                }
                else
                {
                    resource2Item.Disable();
                }
            }
            else
            {
                // With no ingredients, the whole block and both widgets are hidden.
                resourcesGO.SetActive(false);
                resourceItem.Disable();
                resource2Item.Disable();
            }
        }

        public void GetData(string _itemID)
        {
            // The asset provider is set on WidgetHelpers for the length of this method and cleared
            // at the end.
            WidgetHelpers.assetProvider = _assetProvider;
            string mat = string.Empty;
            int cantMat = 0;
            int matInInventory = 0;
            string matIdInventory = string.Empty;
            // Finds the item by template id in the current inventory; if there is no such item,
            // nothing is computed.
            Item item = playerInventory.GetitemByTemplate(_itemID);
            bool systemReady = true;
            bool haveToCraft = true;

            if (item != null)
            {
                // Only the first crafting material and its amount are considered.
                mat = item.CraftingMaterials[0];
                cantMat = item.CraftingAmount[0];

                Item craftingMat = null;
                if (_mainPlayer.inventories.Length > 0)
                {
                    craftingMat = playerInventory.GetitemByTemplate(mat);
                    if (craftingMat != null)
                    {
                        matInInventory = craftingMat.Quantity;
                        matIdInventory = craftingMat.TemplateId;
                        if (craftingMat.CraftingMaterials != null && craftingMat.CraftingMaterials.Length > 0)
                        {
                            // When the material's own first crafting material is "none",
                            // systemReady is cleared and haveToCraft compares the required amount
                            // with the amount owned. For example, needing 5 while owning 3 gives
                            // false.
                            if (craftingMat.CraftingMaterials[0].Equals("none"))
                            {
                                systemReady = false;
                                haveToCraft = cantMat <= matInInventory;
                            }
                            else
                            {
                                // Otherwise WidgetHelpers.CanCraft decides for the material found
                                // in the inventory.
                                haveToCraft = WidgetHelpers.CanCraft(craftingMat, playerInventory);
                            }
                        }
                    }
                    else
                    {
                        // If the material is not in the inventory, its static definition is used
                        // and matInInventory stays 0. In the "none" case, haveToCraft is then true
                        // only when the required amount is 0 or less.
                        ItemStaticModel itemData = _gameStaticModel.GetItem(item.CraftingMaterials[0]);
                        if (itemData != null)
                        {
                            matIdInventory = itemData.id;
                            if (itemData.CraftingMaterials != null && itemData.CraftingMaterials.Length > 0)
                            {
                                if (itemData.CraftingMaterials[0].Equals("none"))
                                {
                                    systemReady = false;
                                    haveToCraft = cantMat <= matInInventory;
                                }
                                else
                                {
                                    haveToCraft = WidgetHelpers.CanCraft(itemData, playerInventory);
                                }
                            }
                        }
                    }
                }
            }

            WidgetHelpers.assetProvider = null;
        }
    }
}
