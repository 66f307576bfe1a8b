/*
 * Button widgets that show their active state by tinting the icon and toggling a particle effect.
 * The tint follows both the data's isActive flag and the base widget's isBlocked state. For that
 * reason, blocking, unblocking and UpdateData all end in Refresh. The data type has int and string
 * function overloads; only the int one has defaults for icon and callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.Rings.UI
{
    public class ActiveColorButtonWidget : BaseButtonWidget
    {
        private ActiveColorButtonWidgetData data
        {
            get { return (ActiveColorButtonWidgetData) baseData; }
            set { baseData = value; }
        }

        public ParticleSystem activeEffect;

        public override void Refresh()
        {
            base.Refresh();

            // The active colour is used only when the button is active and not blocked; in every
            // other case it shows desactiveColor.
            icon.color = data.isActive ? isBlocked ? data.desactiveColor : data.activeColor : data.desactiveColor;

            // The effect follows the same rule, and Play(true) also starts the effect's child
            // systems.
            var hasEffect = data.isActive && !isBlocked;
            if (activeEffect != null)
            {
                activeEffect.gameObject.SetActive(hasEffect);
                if (hasEffect)
                {
                    activeEffect.Play(true);
                }
            }

            if (textLabel != null)
            {
                textLabel.text = data.nameText;
            }
        }

        public void UpdateData(bool _isActive)
        {
            // Calls made before data has been assigned are ignored, so the flag is not set and
            // Refresh does not run.
            if (data == null)
            {
                return;
            }

            data.isActive = _isActive;
            Refresh();
        }

        /// <summary>
        /// Refreshing here redraws the colour and effect for the new isBlocked state.
        /// </summary>
        protected override void BlockingWidget()
        {
            Refresh();
        }

        protected override void UnBlockingWidget()
        {
            Refresh();
        }
    }

    public class ActiveColorButtonWidgetData : BaseButtonWidgetData
    {
        public bool isActive;
        public Color activeColor;
        public Color desactiveColor;
        public string nameText;

        public ActiveColorButtonWidgetData(bool _isActive, Color _activeColor, Color _desactiveColor,
            string _nameText, int _function = 0, Sprite _spriteIcon = null, Action<int> _clickCallback = null, string _blockText = null,
            Action<string> _blockedCallback = null) :
            base(_nameText, _spriteIcon, _function, _clickCallback, _blockText, _blockedCallback)
        {
            nameText = _nameText;
            isActive = _isActive;
            activeColor = _activeColor;
            desactiveColor = _desactiveColor;
        }

        public ActiveColorButtonWidgetData(bool _isActive, Color _activeColor, Color _desactiveColor,
            string _nameText, string _function, Sprite _spriteIcon, Action<string> _clickCallback,
            string _blockText = null, Action<string> _blockedCallback = null) :
            base(_nameText, _spriteIcon, _function, _clickCallback, _blockText, _blockedCallback)
        {
            nameText = _nameText;
            isActive = _isActive;
            activeColor = _activeColor;
            desactiveColor = _desactiveColor;
        }
    }
}
