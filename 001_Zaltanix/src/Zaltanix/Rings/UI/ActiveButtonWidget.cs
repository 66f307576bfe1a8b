/*
 * Button widgets that switch their icon between an active and a deactivated sprite from a data
 * object. UpdateData sets the flag and redraws. The two data constructors differ only in whether
 * the button function and click callback use strings or ints.
 */
using System;
using UnityEngine;

namespace Zaltanix.Rings.UI
{
    public class ActiveButtonWidget : BaseButtonWidget
    {
        /// <summary>
        /// Casts the shared baseData; data of any other type makes every access throw.
        /// </summary>
        private ActiveButtonWidgetData data
        {
            get { return (ActiveButtonWidgetData) baseData; }
            set { baseData = value; }
        }

        /// <summary>
        /// The icon is not touched when the icon image or the main sprite is missing. An inactive
        /// button without a deactivated sprite keeps the main sprite.
        /// </summary>
        public override void Refresh()
        {
            if (icon != null && data.spriteIcon != null)
            {
                icon.sprite = data.isActive ? data.spriteIcon :
                    data.desactivatedIcon != null ? data.desactivatedIcon : data.spriteIcon;
            }
        }

        public virtual void UpdateData(bool _isActive)
        {
            data.isActive = _isActive;
            Refresh();
        }

        /// <summary>
        /// Blocking and unblocking have no visual effect on this widget.
        /// </summary>
        protected override void BlockingWidget()
        {
        }

        protected override void UnBlockingWidget()
        {
        }
    }

    public class ActiveButtonWidgetData : BaseButtonWidgetData
    {
        public bool isActive;
        public Sprite desactivatedIcon;
        public string nameText;

        public ActiveButtonWidgetData(bool _isActive, Sprite _spriteIcon, Sprite _desactivatedIcon, string _nameText, string _function,
            Action<string> _clickCallback) : base(_nameText, _spriteIcon, _function, _clickCallback)
        {
            nameText = _nameText;
            isActive = _isActive;
            desactivatedIcon = _desactivatedIcon;
        }

        public ActiveButtonWidgetData(bool _isActive, Sprite _spriteIcon, Sprite _desactivatedIcon, string _nameText, int _function,
            Action<int> _clickCallback) : base(_nameText, _spriteIcon, _function, _clickCallback)
        {
            nameText = _nameText;
            isActive = _isActive;
            desactivatedIcon = _desactivatedIcon;
        }
    }
}
