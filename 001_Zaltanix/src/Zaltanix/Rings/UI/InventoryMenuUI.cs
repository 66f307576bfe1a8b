/*
 * Shows the player's inventory in three tabs: main currencies shown in pairs, essences, and
 * memories. Each tab refresh first hides every pooled widget. It then reactivates one widget per
 * entry, or clones one from a template, and hands it the injected user, asset and warehouse
 * services so it can draw itself. currentTab is shared by Initialize and OnTabClick, so reopening
 * the menu redraws whichever tab was chosen last. A tab click recolors and resizes the old and new
 * tab headers, switches which scroll view is active and refreshes only the newly shown list.
 */
using System.Collections;
using System.Collections.Generic;
using zaltanix.corebase;
using zaltanix.corebase.user;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Rings.Config;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zaltanix.Rings.UI
{
    public class InventoryMenuUI : BaseMenuUI
    {

        /// <summary>
        /// Zenject fills these services, and the refresh methods pass them straight to each
        /// widget's SetResource.
        /// </summary>
        [Inject] private UserController userController;
        [Inject] public IAssetProvider _assetProvider;
        [Inject] private IWarehouse<Inventory> _inventoryWarehouse;
        /// <summary>
        /// Bound under the "localplayer" id, so this is the local player's dynamic model; only the
        /// main-resource widgets receive it.
        /// </summary>
        [Inject(Id = "localplayer")] private IGameDynamicModel _iGameDynamicModel;
        /// <summary>
        /// Template widgets: when a pool list below runs short, new widgets are cloned from these
        /// under the template's parent.
        /// </summary>
        [SerializeField] private GameObject tabsParent;
        [SerializeField] private InventoryResourceWidget resourceWidget;
        [SerializeField] private InventoryEssencesWidget essencesWidget;
        [SerializeField] private InventoryMemoriesWidget memoriesWidget;
        [SerializeField] private GameObject mainResourcesScrollView;
        [SerializeField] private GameObject essencesScrollView;
        [SerializeField] private GameObject memoriesScrollView;
        /// <summary>
        /// One entry per tab header, indexed by the tab number passed to OnTabClick: 0 is main
        /// resources, 1 is essences, and anything higher is memories.
        /// </summary>
        [SerializeField] private List<TabStruct> tabs = new List<TabStruct>();
        /// <summary>
        /// These pools only grow. Refreshes reuse existing entries, add clones when a list is too
        /// short, and leave extra entries hidden.
        /// </summary>
        [SerializeField] private List<InventoryResourceWidget> resourcesWidgets = new List<InventoryResourceWidget>();
        [SerializeField] private List<InventoryEssencesWidget> essencesWidgets = new List<InventoryEssencesWidget>();
        [SerializeField] private List<InventoryMemoriesWidget> memoriesWidgets = new List<InventoryMemoriesWidget>();
        /// <summary>
        /// Starts on the main-resource tab and is changed only by OnTabClick.
        /// </summary>
        private int currentTab = 0;
        /// <summary>
        /// Read two at a time, so list order decides which resources share a widget: GOLD with
        /// GEMS, ARENA_TICKETS with ENERGY, and so on, with 14 entries filling 7 widgets.
        /// </summary>
        private List<RESOURCE_TYPE> mainResources = new List<RESOURCE_TYPE>()
        {
            RESOURCE_TYPE.GOLD, 
            RESOURCE_TYPE.GEMS, 
            RESOURCE_TYPE.ARENA_TICKETS,
            RESOURCE_TYPE.ENERGY, 
            RESOURCE_TYPE.TECH, 
            RESOURCE_TYPE.ARENA_POINTS, 
            RESOURCE_TYPE.BASIC_RUNES, 
            RESOURCE_TYPE.BASIC_RUNES_LD, 
            RESOURCE_TYPE.PREMIUM_RUNES,  
            RESOURCE_TYPE.PREMIUM_RUNES_LD,
            RESOURCE_TYPE.BOSS_RUNES_1,
            RESOURCE_TYPE.BOSS_RUNES_2,
            RESOURCE_TYPE.BOSS_RUNES_3,
            RESOURCE_TYPE.BOSS_RUNES_4
        };

        /// <summary>
        /// Keys for essence widgets 1 to 6; widget 0 is reserved for FUSION_CRYSTAL.
        /// </summary>
        private List<string> essences = new List<string>()
        {
            "IRON",
            "LIFE",
            "LIGHT",
            "MAGIC",
            "ORGANIC",
            "WOOD",
        };
        
        private List<string> memories = new List<string>()
        {
            "GENERIC",
            "NATURE",
            "WATER",
            "FIRE",
            "LIGHT",
            "DARKNESS",
        };

        /// <summary>
        /// Header sizes in pixels: unselected tabs shrink to 208 by 84 and the selected tab grows
        /// to 249 by 107.
        /// </summary>
        private int normalSizeX = 208;
        private int bigSizeX = 249;
        private int normalSizeY = 84;
        private int bigSizeY = 107;

        /// <summary>
        /// Background and text colors tweened onto unselected and selected tab headers.
        /// </summary>
        private Color normalBGColor = new Color(0.7019608f, 0.18431373f, 0.21568628f);
        private Color bigBGColor = new Color(0.93333334f, 0.24313726f, 0.28627452f);

        private Color normalTextColor = new Color(0.7490196f, 0.7490196f,0.7490196f);
        private Color bigTextColor = Color.white;
        public override void Initialize()
        {
            base.Initialize();
            // Any value other than 0 or 1 falls through to the memories tab, the same as in
            // OnTabClick.
            if (currentTab == 0)
            {
                RefreshMainResources();
            }
            else if (currentTab == 1)
            {
                RefreshEssences();
            }
            else
            {
                RefreshMemories();
            }
        }

        protected override void InitializeAfterEnable()
        {
            base.InitializeAfterEnable();
        }

        private void RefreshMainResources()
        {
            foreach (var widget in resourcesWidgets)
            {
                widget.gameObject.SetActive(false);
            }
            // j indexes the widget pool and i indexes mainResources; each pass uses two resources
            // and moves on to the next widget.
            int j = 0;
            for (int i = 0; i < mainResources.Count; i++)
            {
                if (resourcesWidgets.Count > j)
                {
                    resourcesWidgets[j].gameObject.SetActive(true);
                }

                InventoryResourceWidget widget;
                if (resourcesWidgets.Count <= j)
                {
                    widget = Instantiate(resourceWidget, resourceWidget.transform.parent);
                    resourcesWidgets.Add(widget);
                }
                else
                {
                    widget = resourcesWidgets[j];
                }

                // i is always even here because the loop body also advances it, so j rises on
                // every pass. For example, i=0 uses widget 0 for entries 0 and 1, and i=2 uses
                // widget 1 for entries 2 and 3.
                if (i % 2 == 0)
                {
                    j++;
                }

                RESOURCE_TYPE type = mainResources[i];
                RESOURCE_TYPE typeNexto = RESOURCE_TYPE.NONE;
                // Takes the second entry of the pair; with an odd count, the last widget gets NONE
                // as its second resource.
                i++;
                if (mainResources.Count > i)
                {
                    typeNexto = mainResources[i];
                }
                widget.SetResource(userController, _assetProvider, _iGameDynamicModel, type, typeNexto);    
            }
        }

        private void RefreshEssences()
        {
            foreach (var widget in essencesWidgets)
            {
                widget.gameObject.SetActive(false);
            }
            // Needs at least one entry in essencesWidgets. Slot 0 always shows FUSION_CRYSTAL with
            // the flag false, unlike the essence slots, which pass true.
            var helpWidget = essencesWidgets[0];
            helpWidget.SetResource(userController, _assetProvider, _inventoryWarehouse, "FUSION_CRYSTAL", false);
            helpWidget.gameObject.SetActive(true);
            // Starts at 1 and reads essences[i-1], so the six essences land in widgets 1 to 6,
            // after the crystal slot.
            for (int i = 1; i <= essences.Count; i++)
            {
                if (essencesWidgets.Count > i)
                {
                    essencesWidgets[i].gameObject.SetActive(true);
                }

                if (essencesWidgets.Count <= i)
                {
                    helpWidget = Instantiate(essencesWidget, essencesWidget.transform.parent);
                    essencesWidgets.Add(helpWidget);
                }
                else
                {
                    helpWidget = essencesWidgets[i];
                }

                helpWidget.SetResource(userController, _assetProvider, _inventoryWarehouse, essences[i-1], true);
            }
        }

        private void RefreshMemories()
        {
            foreach (var widget in memoriesWidgets)
            {
                widget.gameObject.SetActive(false);
            }
            // One widget per memory key, in list order; missing widgets are cloned from
            // memoriesWidget.
            for (int i = 0; i < memories.Count; i++)
            {
                if (memoriesWidgets.Count > i)
                {
                    memoriesWidgets[i].gameObject.SetActive(true);
                }

                InventoryMemoriesWidget widget;
                if (memoriesWidgets.Count <= i)
                {
                    widget = Instantiate(memoriesWidget, memoriesWidget.transform.parent);
                    memoriesWidgets.Add(widget);
                }
                else
                {
                    widget = memoriesWidgets[i];
                }

                widget.SetResource(userController, _assetProvider, _inventoryWarehouse, memories[i]);  
            }
        }
        public void OnTabClick(int tabIndex)
        {
            AudioCollection._instance.Play("ui_click");
            // Fades the old tab before currentTab changes. These loops index tabs directly, so
            // tabIndex must be a valid index into tabs.
            for (int i = 0; i < tabs[currentTab].images.Count; i++)
            {
                tabs[currentTab].images[i].DOColor(normalBGColor, 0.15f);
            }
            for (int i = 0; i < tabs[tabIndex].images.Count; i++)
            {
                tabs[tabIndex].images[i].DOColor(bigBGColor, 0.15f);
            }
            tabs[currentTab].text.DOColor(normalTextColor, 0.15f);
            tabs[tabIndex].text.DOColor(bigTextColor, 0.15f);
            // Each coroutine receives its tab index by value, so reassigning currentTab below does
            // not redirect the shrink.
            StartCoroutine(ChangeSize(currentTab, normalSizeX, normalSizeY));
            StartCoroutine(ChangeSize(tabIndex, bigSizeX, bigSizeY));
            currentTab = tabIndex;
            // Only the chosen tab's list is refreshed; hidden lists keep their last state until
            // they are selected again.
            if (tabIndex == 0)
            {
                mainResourcesScrollView.SetActive(true);
                essencesScrollView.SetActive(false);
                memoriesScrollView.SetActive(false);
                RefreshMainResources();
            }
            else if(tabIndex == 1)
            {
                mainResourcesScrollView.SetActive(false);
                essencesScrollView.SetActive(true);
                memoriesScrollView.SetActive(false);
                RefreshEssences();
            }
            else
            {
                mainResourcesScrollView.SetActive(false);
                essencesScrollView.SetActive(false);
                memoriesScrollView.SetActive(true);
                RefreshMemories();
            }
        }

        private IEnumerator ChangeSize(int index, int width, int height)
        {
            // Waits for the end of the frame before reading the starting size from the tab's rect.
            yield return new WaitForEndOfFrame();
            float currentTime = 0;
            Vector2 initial = new Vector2(tabs[index].rect.rect.width, tabs[index].rect.rect.height);
            Vector2 final = new Vector2(width, height);
            while (currentTime < 1f)
            {
                tabs[index].rect.sizeDelta = Vector2.Lerp(initial, final, currentTime);
                // A rate of 6.666 per second makes the lerp last about 0.15 s, the same as the
                // color tweens. At 60 fps that is about 0.111 per frame, or roughly 9 frames.
                currentTime += Time.deltaTime * 6.666f;
                yield return new WaitForEndOfFrame();
            }

            // The loop ends before t reaches 1, so the exact target size is set here.
            tabs[index].rect.sizeDelta = final;
        }

        public override void FreeResources()
        {
            base.FreeResources();
        }

        /// <summary>
        /// Serializable so the Unity inspector can fill the tabs list; rect is resized, and the
        /// images and text are recolored.
        /// </summary>
        [System.Serializable]
        private struct TabStruct
        {
            public RectTransform rect;
            public List<Image> images;
            public TextMeshProUGUI text;
        }

        
        #region UI blocking methods

        /// <summary>
        /// Both overrides are empty, so blocking or unblocking this menu changes nothing in it.
        /// </summary>
        protected override void BlockingMenu()
        {

        }

        protected override void UnBlockingMenu()
        {

        }

        #endregion
    }
}
