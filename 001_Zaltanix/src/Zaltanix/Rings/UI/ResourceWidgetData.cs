/*
 * Carries what a ResourceWidget shows and what it calls when clicked. Each constructor sets up one
 * mode: icon and amount with an optional max and a plain Action, icon and amount with a custom
 * image scale, icon and amount with a string callback that receives sFunction, or text only, with
 * or without a string callback. ResourceWidget.Refresh uses isText to choose text mode, and a
 * maxAmount above zero adds the /max suffix.
 */
using UnityEngine;
using System;

namespace Zaltanix.Rings.UI
{
    public class ResourceWidgetData : BaseWidgetData
    {
        public Sprite icon;
        public int amount;
        public int maxAmount;
        public string text;
        public bool isText;
        /// <summary>
        /// The field initializer gives Vector2.one even when the parameterless constructor is used.
        /// </summary>
        public Vector2 localImageScale = Vector2.one;
        public Action onClickCallback;

        /// <summary>
        /// The argument that is passed to onClickStringCallback when the widget is clicked.
        /// </summary>
        public string sFunction;
        public Action<string> onClickStringCallback;

        /// <summary>
        /// Leaves every field at its default: isText false, amount 0, no callbacks and null text.
        /// </summary>
        public ResourceWidgetData() { }

        public ResourceWidgetData(Sprite _icon, int _amount, Vector2 localScaleImage)
        {
            isText = false;
            icon = _icon;
            amount = _amount;
            maxAmount = 0;
            text = string.Empty;
            onClickCallback = null;
            onClickStringCallback = null;
            sFunction = null;
            localImageScale = localScaleImage;
        }

        public ResourceWidgetData(Sprite _icon, int _amount, int _max = 0, Action _onClickCallback = null)
        {
            isText = false;
            icon = _icon;
            amount = _amount;
            maxAmount = _max;
            text = string.Empty;
            onClickCallback = _onClickCallback;
            onClickStringCallback = null;
            sFunction = null;
            localImageScale = Vector2.one;
        }

        public ResourceWidgetData(Sprite _icon, int _amount, string _sFunction, Action<string> _onClickStringCallback)
        {
            isText = false;
            icon = _icon;
            amount = _amount;
            maxAmount = 0;
            text = string.Empty;
            onClickCallback = null;
            onClickStringCallback = _onClickStringCallback;
            sFunction = _sFunction;
            localImageScale = Vector2.one;
        }

        /// <summary>
        /// Text only with no click callbacks; onClickCallback, onClickStringCallback and sFunction
        /// keep their null defaults.
        /// </summary>
        public ResourceWidgetData(string _text)
        {
            isText = true;
            text = _text;
            icon = null;
            amount = 0;
            maxAmount = 0;
            localImageScale = Vector2.one;
        }

        public ResourceWidgetData(string _text, string _sFunction, Action<string> _onClickStringCallback)
        {
            isText = true;
            text = _text;
            icon = null;
            amount = 0;
            maxAmount = 0;
            onClickCallback = null;
            onClickStringCallback = _onClickStringCallback;
            sFunction = _sFunction;
            localImageScale = Vector2.one;
        }
    }
}
