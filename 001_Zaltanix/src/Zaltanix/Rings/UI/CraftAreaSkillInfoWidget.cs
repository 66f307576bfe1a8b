/*
 * Shows a skill's upgrade panel: name, description with optional cooldown, current level, a row
 * per level-up text, the required materials, and an improve button. Initialize wires the improve
 * and back buttons from CraftAreaSkillInfoWidgetData; Refresh fills the material slots, texts and
 * level rows. Level rows start at level 2, and rows for levels already reached are dimmed. Tapping
 * a material opens the item-info popup for it.
 */
using zaltanix.corebase;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Rings.Gameplay.Skill;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.Rings.UI
{
    public class CraftAreaSkillInfoWidget : BaseWidget
    {
        /// <summary>
        /// Pairs the level label, the modifier text and the row object for one level-up entry.
        /// </summary>
        [Serializable]
        public class SkillLevelText
        {
            public TMP_Text level;
            public TMP_Text modifier;
            public GameObject go;
        }

        public TMP_Text titleLabel;
        public TMP_Text descriptionLabel;
        public TMP_Text levelLabel;
        public List<SkillLevelText> levelList;
        public List<ItemWidget> itemsList;
        public ActiveResourceWidget improveButton;
        public ButtonWidget backButton;

        CraftAreaSkillInfoWidgetData data
        {
            get { return (CraftAreaSkillInfoWidgetData)baseData;}
            set { baseData = value; }
        }

       

        /// <summary>
        /// Read from ConfigUI on every access rather than cached.
        /// </summary>
        public Color activeColor
        {
            get
            {
                return ConfigUI.GetButtonActiveButton();
            }
        }

        public Color desactiveColor
        {
            get
            {
                return ConfigUI.GetButtonDesactiveButton();
            }
        }

       

        public override void Initialize(BaseWidgetData _data)
        {
            base.Initialize(_data);
            DoImproveButton();
            DoBackButton();
        }

        /// <summary>
        /// The button is blocked or unblocked from canImprove and hidden in external mode. The
        /// data's ImproveCallback also checks canImprove, so a blocked click does nothing.
        /// </summary>
        void DoImproveButton()
        {
            string improveText = LanguageWrapper.Get("BU_CRAFT_BUTTON_IMPROVE", LanguageSheetType.BUILDER);
            ActiveResourceWidgetData a = new ActiveResourceWidgetData(data.canImprove, improveText, data.idSkill, data.ImproveCallback);
            improveButton.Initialize(a);
            if (data.canImprove)
            {
                improveButton.UnBlockWidget();
            }
            else
            {
                improveButton.BlockWidget();
            }

            improveButton.gameObject.SetActive(!data.external);
        }

        /// <summary>
        /// Fills one ItemWidget per required material and disables leftover slots. Materials beyond
        /// the slot count are not shown.
        /// </summary>
        void RefreshItems()
        {
            for (int i = 0; i < itemsList.Count; i++)
            {
                if (i < data.resources.Count)
                {
                    ItemWidgetData dataWidget = new ItemWidgetData(data.resources[i], "NAME", true, Color.white, Color.white, OnClickItem);
                    itemsList[i].Initialize(dataWidget);
                    itemsList[i].Enable();
                }
                else
                {
                    itemsList[i].Disable();
                }

            }
        }


        void OnClickItem(string _idItem)
        {
            // Opens the popup with no callbacks and the final flag true, the opposite of the item
            // panel's false.
            MenuProvider.EnableItemInfoPopup(_idItem,null,null,true);
        }

        public override void Refresh()
        {
            RefreshItems();
            titleLabel.text = data.name;
            string cooldownText = LanguageWrapper.Get("BU_COOLDOWN", LanguageSheetType.BUILDER);
            // A cooldown of 0 or less, such as the helper's -1 when the character has no such
            // skill, leaves an empty slot in the description format.
            string cooldownColor = data.cooldown > 0 ? "<color=#FFFF62>" + data.cooldown + " " + cooldownText + "</color>" : string.Empty;
            string text = string.Format(LanguageWrapper.Get("BU_SKILL_DESC", LanguageSheetType.BUILDER), data.description, cooldownColor);
            descriptionLabel.text = text;
            
            levelLabel.text = data.levelText;

            // Row i describes level i + 2. With level 3, the rows for levels 2 and 3 are dimmed to
            // half alpha and level 4 stays opaque. Rows past the end of skillLevels, or all rows
            // when it is null, are hidden.
            for (int i = 0; i < levelList.Count; i++)
            {
                if (data.skillLevels != null && i < data.skillLevels.Count)
                {
                    levelList[i].go.SetActive(true);
                    levelList[i].modifier.text = LanguageWrapper.Get(data.skillLevels[i], LanguageSheetType.LEVELUP);

                    int level = i + 2;

                    string locLevel = "BU_LEVEL";

                    levelList[i].level.text = string.Format(LanguageWrapper.Get(locLevel, LanguageSheetType.BUILDER), level.ToString());

                    if (data.level >= level)
                    {
                        levelList[i].modifier.alpha = 0.5f;
                        levelList[i].level.alpha = 0.5f;
                    }
                    else
                    {
                        levelList[i].modifier.alpha = 1f;
                        levelList[i].level.alpha = 1f;
                    }
                }
                else
                {
                    levelList[i].go.SetActive(false);
                }
            }
            
            
        }

        void DoBackButton()
        {
            ButtonWidgetData d = new ButtonWidgetData(null,null,string.Empty,data.backCallback);
            backButton.Initialize(d);
        }

        protected override void BlockingWidget() { }
        protected override void UnBlockingWidget() { }
    }
}
