/*
 * Shows a compact character portrait with name, level text and an experience bar.
 * LightCharacterWidgetData converts the experience percentage to a 0 to 1 fraction and formats the
 * level label; LightCharacterWidget stores it in Initialize, hooks its button to report the
 * character id, and copies the values onto the UI in Refresh.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using TMPro;
using Zaltanix.Rings.Config;
using Zaltanix.Rings.Base;

namespace Zaltanix.Rings.UI
{
    public class LightCharacterWidgetData : BaseWidgetData
    {
        public string idCharacter;
        public Sprite iconChar;
        public Color backgroundColor;
        public string name;
        public int level;
        public int maxLevel;
        public float percentExp;
        public System.Action<string> onClickCallback;


        public LightCharacterWidgetData(string _idCharacter, Sprite _iconChar, Color _backgroundColor, string _name, int _level, int _maxLevel, float _percentExp, Action<string> _onClickCallback)
        {
            idCharacter = _idCharacter;
            iconChar = _iconChar;
            backgroundColor = _backgroundColor;
            name = _name;
            level = _level;
            maxLevel = _maxLevel;
            // Input is a percentage: 75 becomes 0.75, the range a Scrollbar size uses.
            percentExp = (float)(_percentExp * 0.01);
            onClickCallback = _onClickCallback;
        }

        public string levelLabel
        {
            get
            {
                // Negative levels show as "0" and the second value is maxLevel minus one; e.g.
                // level 4 with maxLevel 11 fills the format with "4" and "10".
                return string.Format(LanguageWrapper.Get("BU_LIGHT_PORTRAIT_LEVEL", LanguageSheetType.BUILDER), (level >= 0? level.ToString() : "0"), (maxLevel - 1).ToString());
            }
        }
        
    }

    public class LightCharacterWidget : BaseWidget
    {
        public Image iconCharacter;
        public Image backGround;
        public TMP_Text levelLabel;
        public TMP_Text nameLabel;
        public Image iconRole;
        public Button button;        
        public Scrollbar expScroll;
        public GameObject levelWidget;

        LightCharacterWidgetData data
        {
            get { return (LightCharacterWidgetData)baseData; }
            set { baseData = value; }
        }

        /// <summary>
        /// Inicializa el widget, recive un
        /// BaseWidgetData, que deberia ser
        /// del tipo LightCharacterWidgetData,
        /// caso contrario se lanza una excepcion
        /// </summary>
        /// <param name="_data"></param>
        public override void Initialize(BaseWidgetData _data)
        {
            // The explicit cast throws InvalidCastException for another data type, so the null
            // check below only catches a null argument.
            data = (LightCharacterWidgetData)_data;

            if (data == null)
            {
                throw new Exception("Fallo al inicializar el PortraitWidget");
            }

            if (button != null)
            {
                // Listeners are cleared first so re-initialising does not stack duplicate click
                // handlers.
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(OnClickWidget);
            }
            Refresh();
        }

        void OnClickWidget()
        {
            if(data.onClickCallback != null)
            {
                data.onClickCallback(data.idCharacter);
            }
        }

        /// <summary>
        /// Refresca el widget
        /// </summary>
        public override void Refresh()
        {
            // A negative level hides the level widget entirely, while levelLabel would still
            // format it as 0.
            levelWidget.SetActive(data.level >= 0);
            iconCharacter.sprite = data.iconChar;
            levelLabel.text = data.levelLabel;
            nameLabel.text = data.name;
            expScroll.size = data.percentExp;
        }

        protected override void BlockingWidget()
        {

        }

        protected override void UnBlockingWidget()
        {

        }

        public override void FreeResources()
        {
            base.FreeResources();
        }
    }

}
