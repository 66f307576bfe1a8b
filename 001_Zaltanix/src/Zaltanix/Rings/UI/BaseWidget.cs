/*
 * Base for non-button widgets that may be driven by a DoozyUI UIElement. Show and Hide play its
 * animations when one is found and otherwise toggle the GameObject, and Enable refreshes before
 * showing. InitializeWithAnimation hides the widget, waits, reinitializes it with new data and
 * shows it again. Subclasses can hook the UIElement's in and out animation start and finish
 * events; the listeners are kept so they can be removed later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DoozyUI;
using UnityEngine;
using UnityEngine.Events;

namespace Zaltanix.Rings.UI
{
    public abstract class BaseWidget : MonoBehaviour
    {
        protected BaseWidgetData baseData;
        protected bool isBlocked;
        protected bool isActive;
        /// <summary>
        /// True while InitializeWithAnimation's coroutine runs, from hiding until the widget is
        /// shown again.
        /// </summary>
        public bool inAnimation;

        [SerializeField]
        private UIElement _uiElement;

        /// <summary>
        /// Guards against adding the same listeners twice; the four actions below are the ones
        /// added, kept so they can be removed.
        /// </summary>
        private bool subscribedToUIElement;
        UnityAction inStart;
        UnityAction outStart;
        UnityAction inFinish;
        UnityAction outFinish;

        protected abstract void BlockingWidget();

        protected abstract void UnBlockingWidget();

        /// <summary>
        /// Lazily fetches the UIElement on this GameObject when none was assigned; null makes Show
        /// and Hide fall back to SetActive.
        /// </summary>
        public UIElement uiElement
        {
            get
            {
                if (_uiElement == null)
                    _uiElement = GetComponent<UIElement>();

                return _uiElement;
            }
        }

        public abstract void Refresh();

        /// <summary>
        /// Refresh runs before Show so the widget already shows its data when the in animation
        /// starts.
        /// </summary>
        public virtual void Enable()
        {
            Refresh();
            Show();
        }

        public virtual void Disable()
        {
            Hide();
        }

        protected virtual void Show()
        {
            if (uiElement != null)
                uiElement.Show();
            else
                gameObject.SetActive(true);

            isActive = true;
        }

        protected virtual void Hide()
        {
            if (uiElement != null)
                uiElement.Hide();
            else
                gameObject.SetActive(false);

            isActive = false;
        }

        public void BlockWidget()
        {
            isBlocked = true;
            BlockingWidget();
        }

        public void UnBlockWidget()
        {
            isBlocked = false;
            UnBlockingWidget();
        }

        /// <summary>
        /// Throws on null data; subclasses that override this call it first to store the data.
        /// </summary>
        public virtual void Initialize(BaseWidgetData _data)
        {
            baseData = _data;

            if (baseData == null)
                throw new Exception("Fallo al inicializar el BaseWidget");
        }

        public virtual void FreeResources()
        {
            baseData = null;
        }

        /// <summary>
        /// The default wait between hiding and showing the new data is 0.4 s.
        /// </summary>
        public void InitializeWithAnimation(BaseWidgetData _data, float _time = 0.4f)
        {
            StartCoroutine(DisableAndEnableWithAnim(_data, _time));
        }

        /// <summary>
        /// disableWhenHidden is turned off while hiding because a deactivated GameObject stops its
        /// coroutines, which would leave inAnimation true and the new data never applied. The old
        /// setting is put back at the end. Unlike Show and Hide, this needs a UIElement.
        /// </summary>
        IEnumerator DisableAndEnableWithAnim(BaseWidgetData dataWidget, float _time)
        {
            inAnimation = true;
            var preDisableWhenHiden = this.uiElement.disableWhenHidden;
            this.uiElement.disableWhenHidden = false;
            Disable();
            yield return new WaitForSeconds(_time);
            Initialize(dataWidget);
            Enable();
            inAnimation = false;
            this.uiElement.disableWhenHidden = preDisableWhenHiden;
        }

        /// <summary>
        /// Runs only once until UnSubscribeUIElementAnimations is called; a null action leaves that
        /// event and its enable flag untouched. Requires uiElement to be non-null.
        /// </summary>
        protected void SubscribeUIElementAnimations(UnityAction _inStart, UnityAction _outStart, UnityAction _inFinish, UnityAction _outFinish)
        {
            if (!subscribedToUIElement)
            {
                inStart = _inStart;
                outStart = _outStart;
                inFinish = _inFinish;
                outFinish = _outFinish;
                
                if (inStart != null)
                {
                    uiElement.useInAnimationsStartEvents = true;
                    uiElement.onInAnimationsStart.AddListener(inStart);
                }

                if (outStart != null)
                {
                    uiElement.useOutAnimationsStartEvents = true;
                    uiElement.onOutAnimationsStart.AddListener(outStart);
                }

                if (inFinish != null)
                {
                    uiElement.useInAnimationsFinishEvents = true;
                    uiElement.onInAnimationsFinish.AddListener(inFinish);
                }

                if (outFinish != null)
                {
                    uiElement.useOutAnimationsFinishEvents = true;
                    uiElement.onOutAnimationsFinish.AddListener(outFinish);
                }

                subscribedToUIElement = true;
            }
        }

        /// <summary>
        /// Turns off the enable flag only for events this widget subscribed to, then clears the
        /// stored actions so that a new subscription can be made.
        /// </summary>
        protected void UnSubscribeUIElementAnimations()
        {
            if (subscribedToUIElement)
            {
                if (inStart != null)
                {
                    uiElement.useInAnimationsStartEvents = false;
                    uiElement.onInAnimationsStart.RemoveListener(inStart);
                }

                if (outStart != null)
                {
                    uiElement.useOutAnimationsStartEvents = false;
                    uiElement.onOutAnimationsStart.RemoveListener(outStart);
                }

                if (inFinish != null)
                {
                    uiElement.useInAnimationsFinishEvents = false;
                    uiElement.onInAnimationsFinish.RemoveListener(inFinish);
                }

                if (outFinish != null)
                {
                    uiElement.useOutAnimationsFinishEvents = false;
                    uiElement.onOutAnimationsFinish.RemoveListener(outFinish);
                }

                inStart = null;
                outStart = null;
                inFinish = null;
                outFinish = null;

                subscribedToUIElement = false;
            }
        }

        /// <summary>
        /// Works as in BaseButtonWidget: a positive duration waits in a coroutine, otherwise the
        /// action runs at once.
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
    }


    /// <summary>
    /// Empty base for the data objects passed to Initialize; subclasses cast baseData back to their
    /// own type.
    /// </summary>
    public abstract class BaseWidgetData
    {

    }
}
