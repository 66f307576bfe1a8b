/*
 * Concrete button widget that adds a background sprite and a row of rarity stars to the base label
 * and icon; its data type extends the base data with those fields.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.Rings.UI
{
    public class ButtonWidget : BaseButtonWidget
    {
        public Image background;
        [SerializeField]
        private List<GameObject> stars = new List<GameObject>();
        /// <summary>
        /// Casts the stored base data, so Initialize must be given a ButtonWidgetData.
        /// </summary>
        private ButtonWidgetData data
        {
            get { 
                return (ButtonWidgetData)baseData; 
            } 
            set { 
                baseData = value; 
            } 
        }

        public override void Refresh()
        {
            base.Refresh();
            if (background != null && data.spriteBackground != null)
            {
                background.sprite = data.spriteBackground;
            }

            // All stars are hidden first so that a lower rarity than the previous data leaves no
            // stale stars. Example: rarity 2 with five stars turns on stars 0 and 1 only.
            for (int i = 0; i < stars.Count; i++)
            {
                stars[i].SetActive(false);
            }
            if (data.showStars)
            {
                for (int i = 0; i < data.rarity; i++)
                {
                    stars[i].SetActive(true);
                }                
            }
            
        }

        protected override void BlockingWidget()
        {
        }

        protected override void UnBlockingWidget()
        {
        }
    }

    public class ButtonWidgetData : BaseButtonWidgetData
    {
        public Sprite spriteBackground;
        public bool showStars;
        public int rarity;

        /// <summary>
        /// text is already set by the base constructor. Only the string-function overload sets
        /// showStars and rarity; the other overloads leave them at false and 0.
        /// </summary>
        public ButtonWidgetData(Sprite _spriteBackground, Sprite _spriteIcon, string _text, int _function, System.Action<int> _clickCallback)
            : base(_text, _spriteIcon, _function, _clickCallback)
        {
            spriteBackground = _spriteBackground;
            text = _text;
        }

        public ButtonWidgetData(Sprite _spriteBackground, Sprite _spriteIcon, string _text, string _function, System.Action<string> _clickCallback,  bool _showStars = false,  int _rarity = 0 )
            : base(_text, _spriteIcon, _function, _clickCallback)
        {
            spriteBackground = _spriteBackground;
            text = _text;
            showStars = _showStars;
            rarity = _rarity;
        }

        public ButtonWidgetData(Sprite _spriteBackground, Sprite _spriteIcon, string _text, System.Action _clickCallback)
            : base(_text, _spriteIcon, _clickCallback)
        {
            spriteBackground = _spriteBackground;
            text = _text;
        }
    }
}
