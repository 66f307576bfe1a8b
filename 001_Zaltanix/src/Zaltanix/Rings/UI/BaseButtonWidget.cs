/*
 * Base for button widgets. Initialize stores a BaseButtonWidgetData, wires the Unity Button's
 * onClick, and then Refresh draws the label and icon from that data. A press goes through
 * ExecuteButtonClick, which drops presses that come too soon after the last accepted one. It then
 * runs ExecuteClick either at once or after the UIButton punch-scale animation. ExecuteClick plays
 * a sound and fires whichever callbacks the data carries, or the block callback while the widget
 * is blocked. Initialize must run before any click or Refresh, since both read baseData.
 */
using Zaltanix.ExtensionMethods;
using DoozyUI;
using System;
using System.Collections;
using System.Collections.Generic;

using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.Rings.UI
{
    public abstract class BaseButtonWidget : MonoBehaviour
    {
        /// <summary>
        /// Set by Initialize and cleared by FreeResources; Refresh and ExecuteClick read it without
        /// a null check.
        /// </summary>
        protected BaseButtonWidgetData baseData;
        protected bool isBlocked;
        public Button button;
        public Image icon;
        public TMP_Text textLabel;
        /// <summary>
        /// When true, Refresh takes the label from the localized text for key in sheet instead of
        /// the data's text.
        /// </summary>
        public bool usingKey;
        public string key;
        public string sheet;
        /// <summary>
        /// Name of the sound played on click; when null or empty, "ui_click" is played instead.
        /// </summary>
        public string clickSound;

        [SerializeField]
        private UIButton _uiButton;
        protected bool isActive;
        /// <summary>
        /// Time of the last accepted press, read by ExecuteButtonClick to throttle repeated
        /// presses.
        /// </summary>
        protected DateTime lastClick;
        /// <summary>
        /// Minimum gap in seconds between accepted presses.
        /// </summary>
        public float secondsBtwnClicks = 0.5f;
        protected abstract void BlockingWidget();

        protected abstract void UnBlockingWidget();

        public bool IsBlocked()
        {
            return isBlocked;
        }

        /// <summary>
        /// Lazily fetches the UIButton on this GameObject when none was assigned in the Inspector;
        /// it can still be null, so callers check it.
        /// </summary>
        public UIButton uiButton
        {
            get
            {
                if (_uiButton == null)
                    _uiButton = GetComponent<UIButton>();

                return _uiButton;
            }
        }

        /// <summary>
        /// Throws when _data is null; otherwise wires the click listeners and draws the widget from
        /// the data.
        /// </summary>
        public virtual void Initialize(BaseButtonWidgetData _data)
        {
            baseData = _data;

            if (baseData == null)
                throw new Exception("Fallo al inicializar el BaseButtonWidget");

            ConfigureButton();
            Refresh();
        }

        public virtual void FreeResources()
        {
            baseData = null;
        }

        /// <summary>
        /// When the data has no sprite the icon is left unchanged, so a previous sprite stays
        /// visible.
        /// </summary>
        public virtual void Refresh()
        {
            if (textLabel != null)
            {
                if (usingKey)
                {
                    textLabel.text = LanguageWrapper.Get(key, sheet);
                }
                else
                {
                    var t = baseData.text;
                    textLabel.text = t;
                }

            }

            if (icon != null && baseData.spriteIcon != null)
            {
                icon.sprite = baseData.spriteIcon;
            }
        }

        /// <summary>
        /// Besides making the button non-interactable, sets isBlocked so that any click that still
        /// arrives runs the block callback instead of the normal ones, then lets the subclass
        /// react.
        /// </summary>
        public void BlockWidget()
        {
            button.interactable = false;
            isBlocked = true;
            BlockingWidget();
        }

        public void UnBlockWidget()
        {
            button.interactable = true;
            isBlocked = false;
            UnBlockingWidget();
        }

        /// <summary>
        /// Removes every existing onClick listener first so that repeated Initialize calls don't
        /// stack handlers; the UIButton's own click handler is added after this widget's, so both
        /// run on each press.
        /// </summary>
        protected void ConfigureButton()
        {
            if (button != null)
            {
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(ExecuteButtonClick);
                if (uiButton != null)
                {
                    button.onClick.AddListener(uiButton.ExecuteButtonClick);
                }
            }
        }

        /// <summary>
        /// Shows before refreshing, the reverse of the order in BaseWidget.Enable.
        /// </summary>
        public virtual void Enable()
        {
            Show();
            Refresh();
        }

        public virtual void Disable()
        {
            Hide();
        }

        protected virtual void Show()
        {
            gameObject.SetActive(true);
            isActive = true;
        }

        protected virtual void Hide()
        {
            gameObject.SetActive(false);
            isActive = false;
        }

        /// <summary>
        /// A positive duration defers the action through a coroutine, which stops if this
        /// GameObject is deactivated before it fires; zero or less runs the action at once.
        /// </summary>
        protected void LaunchFunction(float _duration, Action _function)
        {
            if (_duration > 0)
            {
                StartCoroutine(LaunchFunctionRoutine(_duration, _function));
                return;
            }

            _function?.Invoke();
        }

        private IEnumerator LaunchFunctionRoutine(float _duration, Action _function)
        {
            yield return new WaitForSeconds(_duration);
            _function?.Invoke();
        }

        /// <summary>
        /// Sets lastClick again, so when the call was delayed the throttle window restarts from
        /// when the action actually runs. The sound plays only while isActive, which Show sets. All
        /// three callbacks are tried, and each data constructor fills just one of them.
        /// </summary>
        private void ExecuteClick()
        {
            lastClick = DateTime.Now;
            if (isBlocked)
            {
                baseData.blockCallback?.Invoke(baseData.blockText);
            }
            else
            {
                var soundToPlay = string.IsNullOrEmpty(clickSound) ? "ui_click" : clickSound;

                if (isActive && AudioCollection._instance != null)
                {
                    AudioCollection._instance.Play(soundToPlay);
                }

                baseData.clickCallback?.Invoke(baseData.function);
                baseData.sClickCallback?.Invoke(baseData.sFunction);
                baseData.callback?.Invoke();
            }
        }

        /// <summary>
        /// Example with secondsBtwnClicks 0.5: a press 0.3 s after the last accepted one is
        /// ignored, while a press 0.6 s after is accepted. When punch scale is enabled the delay
        /// equals the UIButton punch-scale duration, so the action starts after the press
        /// animation.
        /// </summary>
        protected void ExecuteButtonClick()
        {
            if (DateTime.Now.Subtract(lastClick).TotalSeconds < secondsBtwnClicks)
            {
                return;
            }
            lastClick = DateTime.Now;
            var duration = uiButton != null && uiButton.onClickAnimationSettings.punchScaleEnabled ? uiButton.onClickAnimationSettings.punchScaleDuration : 0;

            LaunchFunction(duration, ExecuteClick);
        }
    }

    /// <summary>
    /// Each constructor sets one of the three click callbacks and nulls the other two; function and
    /// sFunction are the arguments passed to the int and string callbacks.
    /// </summary>
    public class BaseButtonWidgetData : BaseWidgetData
    {
        public Action<int> clickCallback;
        public Sprite spriteIcon;
        public int function;
        public Action<string> sClickCallback;
        public string sFunction;
        public Action callback;
        public string text;
        public string blockText;
        public Action<string> blockCallback;
        public BaseButtonWidgetData(string _text, Sprite _spriteIcon, int _function, Action<int> _clickCallback, string _blockText = null, Action<string> _blockCallback = null)
        {
            blockCallback = _blockCallback;
            text = _text;
            clickCallback = _clickCallback;
            sClickCallback = null;
            callback = null;
            function = _function;
            spriteIcon = _spriteIcon;
            blockText = _blockText;
        }

        public BaseButtonWidgetData(string _text, Sprite _spriteIcon, string _function, Action<string> _clickCallback, string _blockText = null, Action<string> _blockCallback = null)
        {
            blockCallback = _blockCallback;
            blockText = _blockText;
            text = _text;
            sClickCallback = _clickCallback;
            clickCallback = null;
            callback = null;
            sFunction = _function;
            spriteIcon = _spriteIcon;
        }

        public BaseButtonWidgetData(string _text, Sprite _spriteIcon, Action _clickCallback, string _blockText = null, Action<string> _blockCallback = null)
        {
            blockCallback = _blockCallback;
            blockText = _blockText;
            text = _text;
            sClickCallback = null;
            clickCallback = null;
            callback = _clickCallback;
            spriteIcon = _spriteIcon;
        }
    }
}
