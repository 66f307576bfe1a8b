/*
 * A resource widget whose enabled or disabled look follows its data's isActive flag and not the
 * caller's request. Both ShowAsEnabled and ShowAsDisabled send active data to the base enabled
 * look and inactive data to the base disabled look. The data type wraps each ResourceWidgetData
 * constructor with the extra flag, and it can also copy an existing ResourceWidgetData.
 */
using System;
using UnityEngine;

namespace Zaltanix.Rings.UI
{
    public class ActiveResourceWidget : ResourceWidget
    {
        private ActiveResourceWidgetData data
        {
            get { return (ActiveResourceWidgetData) baseData; }
            set { baseData = value; }
        }

        public Color colorActive;
        public Color colorDeactive;

        public override void Refresh()
        {
            base.Refresh();
        }

        /// <summary>
        /// Asked to look disabled, an active resource still shows as enabled.
        /// </summary>
        public override void ShowAsDisabled()
        {
            if (data.isActive)
            {
                base.ShowAsEnabled();
                return;
            }
            base.ShowAsDisabled();
        }

        /// <summary>
        /// Asked to look enabled, an inactive resource still shows as disabled.
        /// </summary>
        public override void ShowAsEnabled()
        {
            if (data.isActive)
            {
                base.ShowAsEnabled();
                return;
            }
            base.ShowAsDisabled();
        }
    }

    public class ActiveResourceWidgetData : ResourceWidgetData
    {
        public bool isActive;

        public ActiveResourceWidgetData(bool _isActive, Sprite _icon, int _amount, int _max = 0, Action _onClickCallback = null)
            : base(_icon, _amount, _max, _onClickCallback)
        {
            isActive = _isActive;
        }

        public ActiveResourceWidgetData(bool _isActive, Sprite _icon, int _amount, string _sFunction, 
            Action<string> _onClickStringCallback) : base(_icon, _amount, _sFunction, _onClickStringCallback)
        {
            isActive = _isActive;
        }

        public ActiveResourceWidgetData(bool _isActive, string _text, string _sFunction, 
            Action<string> _onClickStringCallback) : base(_text, _sFunction, _onClickStringCallback)
        {
            isActive = _isActive;
        }

        public ActiveResourceWidgetData(bool _isActive, string _text)
            : base(_text)
        {
            isActive = _isActive;
        }

        /// <summary>
        /// Copies each field of an existing resource data one by one, so a plain ResourceWidgetData
        /// can be given the active flag.
        /// </summary>
        public ActiveResourceWidgetData(bool _isActive, ResourceWidgetData _data)
        {
            isActive = _isActive;
            icon = _data.icon;
            amount = _data.amount;
            isText = _data.isText;
            maxAmount = _data.maxAmount;
            onClickCallback = _data.onClickCallback;
            onClickStringCallback = _data.onClickStringCallback;
            sFunction = _data.sFunction;
            text = _data.text;
        }
    }
}
