/*
 * Shows the item-upgrade panel of the craft area: one crafting material, its owned/required count,
 * the item's crafting stats, and a single action button. Initialize wires the back button, the tap
 * handlers and the long-click widget from the CraftAreaItemInfoWidgetData in baseData; Refresh
 * then fills the buttons, the stat rows and the labels. A tap opens the item-info popup for the
 * material, delayed by the DoozyUI click animation when one is enabled. Closing that popup
 * forwards the material id to craftCallback. The apply button runs data.DoApplyCallback, which
 * sends the stat texts that FillStatModifiers collected, so Refresh must run before apply is
 * pressed.
 */
using zaltanix.corebase;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Rings.RingsCharacter;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.Rings.UI
{
    public class CraftAreaItemInfoWidget : BaseWidget
    {
        /// <summary>
        /// Groups a button set with its container object and particle effect so DoButtons can
        /// toggle them together.
        /// </summary>
        [Serializable]
        public class ButtonsAndGO
        {
            public GameObject gameObject;
            public ParticleSystem particleCan;
            public List<ButtonWidget> buttons;
        }

        public LongClickableWidget longClickWidget;
        public TMP_Text titleLabel;
        public TMP_Text descriptionLabel;
        public TMP_Text itemTitleLabel;
        public List<StatWidget> statModifiersWidgets;
        public TMP_Text resourceQuantityLabel;
        public Image resourceIcon;
        public ButtonWidget backButton;
        /// <summary>
        /// DoButtons deactivates this group on every refresh and never initializes its buttons.
        /// </summary>
        public ButtonsAndGO twoButtonsGO;
        /// <summary>
        /// Only buttons[0] is used, so the list needs at least one entry.
        /// </summary>
        public ButtonsAndGO oneButtonGO;
        public Button itemButton;
        public DoozyUI.UIButton uiButton;
        public ItemWidget item;

        /// <summary>
        /// Casts the shared baseData, so it throws if the widget was initialized with a different
        /// data type.
        /// </summary>
        private CraftAreaItemInfoWidgetData data
        {
            get { return (CraftAreaItemInfoWidgetData)baseData; }
            set { baseData = value; }
        }

        /// <summary>
        /// RemoveAllListeners comes first so a repeated Initialize does not stack handlers; a
        /// single tap then runs OnClickWidget and, when uiButton is set, its DoozyUI click as well.
        /// </summary>
        private void DoButton()
        {
            if(itemButton != null)
            {
                itemButton.onClick.RemoveAllListeners();
                itemButton.onClick.AddListener(OnClickWidget);
                if(uiButton != null)
                {
                    itemButton.onClick.AddListener(uiButton.ExecuteButtonClick);
                }

            }
        }

        /// <summary>
        /// DoBackButton reads data, so it must come after the base call; the long-click widget
        /// receives the same tap handler as itemButton.
        /// </summary>
        public override void Initialize(BaseWidgetData _data)
        {
            base.Initialize(_data);
            DoBackButton();
            DoButton();
            if (longClickWidget != null)
            {
                longClickWidget.Initialice(OnClickWidget, OnLongClickItem);
            }
            
        }

        /// <summary>
        /// When DoozyUI click animations are on, the popup opening is postponed by their duration
        /// through LaunchFunction so the animation can play first; otherwise it opens at once.
        /// </summary>
        public void OnClickWidget()
        {
            if(uiButton != null && uiButton.AreOnClickAnimationsEnabled)
            {
                float duration = uiButton.GetOnClickAnimationsDuration;
                LaunchFunction(duration,ClickedWidget);
            }
            else
            {
                ClickedWidget();
            }
        }

        private void ClickedWidget()
        {
            // Clears list data left in an existing popup instance before it is reused for this
            // material.
            ItemInfoPopupUI popup = MenuProvider.GetMenu<ItemInfoPopupUI>(TYPE_MENU.ItemInfoPopupUI);
            if (popup != null)
            {
                popup.ResetListData();
            }
            // Opens the popup for resourceID, which the helper fills with the material id rather
            // than the item id.
            MenuProvider.EnableItemInfoPopup(data.resourceID, CloseItemInfoPopup, null, false);
        }

        private void OnLongClickItem()
        {
        }

        private void CloseItemInfoPopup()
        {
            // craftCallback is optional, and a missing one makes closing a no-op.
            if(data.craftCallback != null)
            {
                data.craftCallback.Invoke(data.resourceID);
            }
        }

        void DoBackButton()
        {
            // The back button gets no label, and its click runs data.backCallback.
            ButtonWidgetData d = new ButtonWidgetData(null, null, string.Empty, data.backCallback);
            backButton.Initialize(d);
        }

        public override void FreeResources()
        {
            base.FreeResources();
            if(longClickWidget != null)
            {
                longClickWidget.FreeResources();
            }
        }
       

        /// <summary>
        /// Rebuilds datasWidget on every call and pairs each crafting stat with a widget slot by
        /// index. Stats beyond the slot count are neither shown nor recorded, and unused slots are
        /// disabled: with 3 stats and 5 slots, slots 0-2 are filled and 3-4 disabled; with 6 stats
        /// and 5 slots, the sixth stat is dropped. CraftingStatsAmount must be at least as long as
        /// CraftingStats.
        /// </summary>
        void FillStatModifiers()
        {
            int index = 0;

            data.datasWidget = new List<string>();
            for (int i = 0; i < data.item.CraftingStats.Length; i++)
            {
                StatWidgetData stat = StatWidgetHelper.GetData(data.assetProvider, data.item.CraftingStats[i], data.item.CraftingStatsAmount[i],true);
                if (index < statModifiersWidgets.Count)
                {
                    data.datasWidget.Add(stat.GetAllText());
                    statModifiersWidgets[index].Initialize(stat);
                    index++;
                }
            }
            for (int i = index; i < statModifiersWidgets.Count; i++)
            {
                statModifiersWidgets[i].Disable();
            }
        }

        /// <summary>
        /// Starts with the single-button layout and the particles off, then picks the mode. Without
        /// canApply the button reads the find text, is bound to findCallback and is disabled. With
        /// canApply it plays the particles and binds DoApplyCallback. An external view hides both
        /// groups whatever canApply is.
        /// </summary>
        void DoButtons()
        {
            string findText = LanguageWrapper.Get("BU_CRAFT_BUTTON_FIND", LanguageSheetType.BUILDER);
            string craftText = LanguageWrapper.Get("BU_CRAFT_BUTTON_CRAFT", LanguageSheetType.BUILDER);
            string applyText = LanguageWrapper.Get("BU_CRAFT_BUTTON_APPLY", LanguageSheetType.BUILDER);


            twoButtonsGO.gameObject.SetActive(false);
            oneButtonGO.gameObject.SetActive(true);
            oneButtonGO.particleCan.gameObject.SetActive(false);


            ButtonWidgetData d;
            if (!data.canApply)
            {
                d = new ButtonWidgetData(null, null, findText, data.findCallback);
                oneButtonGO.buttons[0].Initialize(d);
                oneButtonGO.particleCan.gameObject.SetActive(false);
                oneButtonGO.buttons[0].Disable();
            }
            else
            {
                oneButtonGO.particleCan.gameObject.SetActive(true);
                oneButtonGO.particleCan.Play(true);
                d = new ButtonWidgetData(null, null, applyText, data.DoApplyCallback);
                oneButtonGO.buttons[0].Initialize(d);
                oneButtonGO.buttons[0].Enable();
            }

            if(data.external)
            {
                twoButtonsGO.gameObject.SetActive(false);
                oneButtonGO.gameObject.SetActive(false);
            }
        }
        

        /// <summary>
        /// DoButtons runs before FillStatModifiers, but a click can only happen after both, so
        /// datasWidget is ready by then.
        /// </summary>
        public override void Refresh()
        {
            DoButtons();
            FillStatModifiers();
            titleLabel.text = data.title;
            descriptionLabel.text = data.description;
            itemTitleLabel.text = data.titleItem;
            resourceQuantityLabel.text = data.resourceString;
            // Green when the owned count meets the requirement, red otherwise.
            resourceQuantityLabel.color = data.GetQuantityColor();
            resourceIcon.sprite = data.resourceIcon;

            
        }

        protected override void BlockingWidget()
        {
            
        }

        protected override void UnBlockingWidget()
        {
            
        }

        public bool CanApply()
        {
            return data.canApply;
        }
    }
}
