/*
 * Base behaviour for menus and popups that are shown and hidden as DoozyUI UI elements, with
 * navigation forward through GoNextMenu and back through GoBackMenu. Going forward to a full menu
 * stores the current menu's data with MenuProvider, frees and hides the current menu, and links
 * the next one back to it through lastMenu. Going back restores that data into lastMenu,
 * re-initializes it and shows it, or, with no lastMenu, falls back to the game menu or, in battle,
 * to the chat widget. Popups, forced popups and tutorials leave the menu beneath shown and are not
 * stored. Initialize and FreeResources work as a pair: the first wires the close button and marks
 * the menu ready, the second undoes both, and GoBackMenu does nothing on a menu that is not
 * initialized.
 */
using Zenject;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DoozyUI;
using Zaltanix.Core.Game.AssetsProviders;
using zaltanix.corebase.user;
using Zaltanix.ExtensionMethods;
using Zaltanix.Rings.Config;
using zaltanix.corebase;
using zaltanix.kernel;
using Zaltanix.Messaging;
using Zaltanix.Rings.Tutorial;
using Zaltanix.Core.Analytics;
using System.Collections.Generic;
using System.Collections;

namespace Zaltanix.Rings.UI
{
    public abstract class BaseMenuUI : MonoBehaviour
    {
        [Inject] protected IAnalyticsProvider analyticsProvider;
        [Inject] public UserController _userController { get; private set; }
        [Inject] protected zaltanix.kernel.Kernel kernel;

		public bool shouldHideChat;

		protected bool initialized = false;

        /// <summary>
        /// Set by GoNextMenu from the caller's _forcePopup; it makes this menu count as a popup
        /// when going back, and GoBackMenu clears it when returning to lastMenu.
        /// </summary>
        public bool popupForced = false;
        /// <summary>
        /// Menu that GoBackMenu returns to; GoNextMenu sets it only when the menu being left is not
        /// itself a popup, and SetData sets it when data is restored.
        /// </summary>
        public BaseMenuUI lastMenu = null;

        public UIElement uiElement = null;
        public Button closeButton = null;

        protected bool isBlocked = false;
        public bool isTutorial = false;
        public bool hideCity = false;

        private bool subscribedToUIElement = false;
        private bool inAnimation = false;
        private UnityAction inStart = null;
        private UnityAction outStart = null;
        private UnityAction inFinish = null;
        private UnityAction outFinish = null;

        /// <summary>
        /// One event instance is kept and sent again on every qualifying menu change.
        /// </summary>
        private DesignEvent forgottenRunes = new DesignEvent("INDICATOR:FORGOTTEN_RUNES");

		protected abstract void BlockingMenu();

        protected abstract void UnBlockingMenu();

        /// <summary>
        /// Menus are identified by matching the UI element name against the enum member's name, so
        /// the two must be spelled the same.
        /// </summary>
        public bool IsMenu(TYPE_MENU _type)
        {
            return uiElement.elementName.Equals(_type.ToString());
        }

        /// <summary>
        /// Adds up the four rune resources and reports whether the total is positive; for example,
        /// amounts 0, 0, 2 and 0 give 2, so the result is true.
        /// </summary>
        public bool HaveAnyRune()
        {
            int runes = 0;
            runes += _userController.GetResourceAmount(RESOURCE_TYPE.BASIC_RUNES.Description());
            runes += _userController.GetResourceAmount(RESOURCE_TYPE.BASIC_RUNES_LD.Description());
            runes += _userController.GetResourceAmount(RESOURCE_TYPE.PREMIUM_RUNES.Description());
            runes += _userController.GetResourceAmount(RESOURCE_TYPE.PREMIUM_RUNES_LD.Description());
            return runes > 0;
        }

        public bool isInBattleScene
        {
            get
            {
                // Decided only by the name of the kernel's current scene.
                return kernel.currentScene.sceneName.Equals("Battle_Rings");
            }
        }

        public bool IsInitialized()
        {
            return initialized;
        }

        /// <summary>
        /// The flag is set before the hook runs, so a subclass's BlockingMenu already sees
        /// isBlocked as true.
        /// </summary>
        public void BlockMenu()
        {
            isBlocked = true;
            BlockingMenu();
        }

        public void UnBlockMenu()
        {
            isBlocked = false;
            UnBlockingMenu();
        }

        /// <summary>
        /// Marks the menu ready, so GoBackMenu will act on it; FreeResources clears this again.
        /// </summary>
        public virtual void Initialize()
        {
            initialized = true;

            if (closeButton != null)
            {
                // Clearing the listeners first keeps repeated Initialize calls from stacking
                // several back handlers on one button.
                closeButton.onClick.RemoveAllListeners();
                closeButton.onClick.AddListener(OnClickBackButton);
                UIButton uiButton = closeButton.GetComponent<UIButton>();
                if (uiButton != null && uiButton != null)
                {
                    closeButton.onClick.AddListener(uiButton.ExecuteButtonClick);
                }
            }
            // InitializeAfterEnable is registered as the in-animation start handler; it is the
            // only handler passed here.
            SubscribeUIElementAnimations(InitializeAfterEnable, null, null, null);
        }

        public virtual bool CanOpen()
        {
            return true;
        }

        /// <summary>
        /// After this, GoBackMenu on this menu returns at once until Initialize runs again.
        /// </summary>
        public virtual void FreeResources()
        {
            initialized = false;

            if (closeButton != null)
            {
                closeButton.onClick.RemoveAllListeners();
            }
        }

        /// <summary>
        /// Sends the runes indicator event only when moving to the characters, chapter or arena
        /// menu while the user holds at least one rune.
        /// </summary>
        private void Analytics(string _elementName)
        { 
            if (_elementName.Equals(TYPE_MENU.CharactersMenuUI.ToString())
                || _elementName.Equals(TYPE_MENU.ChapterMenuUI.ToString())
                || _elementName.Equals(TYPE_MENU.ArenaMenuUI.ToString())
                )
            {
                if (HaveAnyRune())
                    analyticsProvider.SendEvent(forgottenRunes);
            }
        }
        public virtual void CheckChangeMenu()
        {
            
        }

        /// <summary>
        /// Order matters: the next menu is initialized before this one is freed and hidden, and it
        /// is shown before being registered with MenuProvider. A forced popup is registered as
        /// neither the current popup nor the current menu.
        /// </summary>
        public virtual void GoNextMenu(BaseMenuUI _nextMenu, bool _forcePopup = false, bool allowHideCity = true)
        {
            if (!_nextMenu.CanOpen()) { return; }

            // Moving to the menu that is already this one does nothing.
            if (_nextMenu.uiElement.elementName.Equals(this.uiElement.elementName)) { return; }

            Analytics(_nextMenu.uiElement.elementName);

            _nextMenu.popupForced = _forcePopup;

            // Any of the three conditions makes the next menu layer over this one instead of
            // replacing it.
            bool popup = _nextMenu.IsPopup() || _nextMenu.popupForced || _nextMenu.isTutorial;

            if (!popup)
            {
                _nextMenu.ShowHideCity();
            }

            _nextMenu.Initialize();

            if (!popup)
            {
                // Saves this menu's back link and name, so a later GoBackMenu can hand them to
                // this menu through SetData.
                MenuProvider.AddMenuData(GetData());

                FreeResources();

                // Ocultamos el UI anterior
                UIManager.HideUiElement(uiElement.elementName);
                
                // Leaving a popup does not make that popup the back target.
                if (!IsPopup())
                    _nextMenu.lastMenu = this;
            }

            // Mostramos nuevo UI
            UIManager.ShowUiElement(_nextMenu.uiElement.elementName);

            // A non-forced popup or tutorial is registered as the current popup only when it
            // really is a BasePopupUI.
            if (popup && !_nextMenu.popupForced)
            {
                if ((_nextMenu as BasePopupUI) != null)
                    MenuProvider.SetCurrentPopup((BasePopupUI)_nextMenu);
                
            }
            else if (!_forcePopup)
            {
                MenuProvider.SetCurrentMenu(_nextMenu);
            }


            _nextMenu.CheckChangeMenu();
        }

        /// <summary>
        /// Plays the popup-close or back sound, then goes back, delayed by the close button's click
        /// animation when that animation is in use.
        /// </summary>
        private void OnClickBackButton()
        {
            bool popup = IsPopup() || popupForced || isTutorial;
            if (AudioCollection._instance != null)
                AudioCollection._instance.Play(popup ? "ui_popup_close" : "ui_back");

            if (closeButton != null)
            {
                UIButton uiButton = closeButton.GetComponent<UIButton>();
                if (uiButton != null && uiButton.useOnClickAnimations == true)
                {
                    float duration = uiButton.GetOnClickAnimationsDuration;
                    LaunchFunction(duration, GoBackMenu);
                }
                else
                {
                    GoBackMenu();
                }
            }
            else
            {
                GoBackMenu();
            }
        }

        /// <summary>
        /// Returns early when the element is not visible or the menu is not initialized, so a
        /// second back press does nothing.
        /// </summary>
        public virtual void GoBackMenu()
        {
            if (uiElement != null)
            {
                if (!uiElement.isVisible) { return; }
            }

            if (!initialized) { return; }

            bool popup = IsPopup() || popupForced || isTutorial;

            FreeResources();

            if (lastMenu != null)
            {
                if (!popup)
                {
					lastMenu.ShowHideCity();

					// Restores the chain one step further: if A moved to B, A's stored data holds
					// A's own lastMenu, and SetData puts it back on A.
					BaseMenuData data = MenuProvider.GetMenuData();
					lastMenu.SetData(data);

					lastMenu.Initialize();
				}

                // Mostramos UI anterior
                if (popup && !isTutorial)
                {
                    if ((lastMenu as BasePopupUI) != null)
                        MenuProvider.SetCurrentPopup((BasePopupUI)lastMenu);

                }
                else if (!popup)
                {
                    MenuProvider.SetCurrentMenu(lastMenu);
                }

                // Cleared so the next opening decides popup mode again from its own call.
                popupForced = false;

                // Ocultamos el UI actual
                UIManager.HideUiElement(uiElement.elementName);
                UIManager.ShowUiElement(lastMenu.uiElement.elementName);
                lastMenu.CheckChangeMenu();
            }
            else
            {

                // With no back target a full menu falls back to the game menu outside battle;
                // inside battle no menu is current and the chat widget is enabled.
                UIManager.HideUiElement(uiElement.elementName);

                if (!popup)
                {
                    GameMenuUI gameMenu = MenuProvider.GetMenu<GameMenuUI>(TYPE_MENU.GameMenuUI);
                    if (gameMenu != null && !isInBattleScene)
                    {
                        gameMenu.ShowHideCity();

                        gameMenu.Initialize();
                        UIManager.ShowUiElement(gameMenu.uiElement.elementName);
                        MenuProvider.SetCurrentMenu(gameMenu);

                        gameMenu.CheckChangeMenu();
                    }
                    else if (isInBattleScene)
                    {
                        MenuProvider.SetCurrentMenu(null);
                        MenuProvider.WidgetChat(true);
                    }
                }
            }

        }

        /// <summary>
        /// Hides the game menu's city in the battle scene or when hideCity is set, and shows it
        /// otherwise; the city is reached through the GameMenuUI held by MenuProvider.
        /// </summary>
        public void ShowHideCity()
        {
            GameMenuUI gameMenu = MenuProvider.GetMenu<GameMenuUI>(TYPE_MENU.GameMenuUI);
            if (isInBattleScene)
            {
                gameMenu.city.SetActive(false);
            }
            else if (hideCity)
            {
                gameMenu.city.SetActive(false);
            }
            else
            {
                gameMenu.city.SetActive(true);
            }
        }

        /// <summary>
        /// Hides the element and frees resources without changing lastMenu or MenuProvider's
        /// current menu.
        /// </summary>
        public void Hide()
        {
            UIManager.HideUiElement(uiElement.elementName);
            FreeResources();
        }

        /// <summary>
        /// Runs when the in-animation starts; subclasses can override it to add work at that point.
        /// </summary>
        protected virtual void InitializeAfterEnable()
        {
            UnSubscribeUIElementAnimations();
        }

        /// <summary>
        /// Only the first call while unsubscribed stores handlers; later calls are ignored until
        /// the flag is cleared. A null handler leaves that event's use flag unchanged.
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
        /// Turns off the use flag and removes the listener for each stored non-null handler, then
        /// clears the stored handlers and the subscribed flag.
        /// </summary>
        protected void UnSubscribeUIElementAnimations()
        {
            if (!subscribedToUIElement)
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

        public virtual bool IsPopup()
        {
            return false;
        }

		public virtual bool IsPopupForced()
		{
			return popupForced;
		}

        /// <summary>
        /// A positive duration defers the call through a coroutine on this component; zero or
        /// negative calls it at once. A coroutine stops if the GameObject is disabled or destroyed,
        /// and the function is then not called.
        /// </summary>
        protected void LaunchFunction(float _duration, System.Action _function)
        {
            if (_duration > 0)
            {
                StartCoroutine(LaunchFunctionRoutine(_duration, _function));
            }
            else
            {
                if (_function != null)
                    _function();
            }
        }

        private IEnumerator LaunchFunctionRoutine(float _duration, System.Action _function)
        {
            yield return new WaitForSeconds(_duration);

            if (_function != null)
                _function();
        }

        /// <summary>
        /// Null data clears the back target.
        /// </summary>
        public virtual void SetData(BaseMenuData _data)
        {
            if(_data == null)
                lastMenu = null;
            else
                lastMenu = _data.menu;

        }

        /// <summary>
        /// Captures this menu's back link and element name; the name is empty when there is no UI
        /// element.
        /// </summary>
        public virtual BaseMenuData GetData()
        {
            return new BaseMenuData()
            {
                menu = lastMenu,
                name = uiElement != null ? uiElement.elementName : string.Empty
            };
        }
        
    }

    /// <summary>
    /// Snapshot that MenuProvider keeps for one step of the menu history.
    /// </summary>
    public class BaseMenuData
    {
        public BaseMenuUI menu;
        public string name;

    }
}
