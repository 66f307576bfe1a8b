/*
 * Static navigation hub for DoozyUI menus and popups, looked up by their TYPE_MENU name through
 * UIManager. It tracks one current menu and one current popup, and it keeps a stack of menu data
 * that callers push and later pop. Popups are opened the same way each time. Their data is
 * attached first, then they are handed to the caller's menu or the current menu through
 * GoNextMenu. If there is no menu, they are shown directly. Setting the game menu as current
 * discards pending menu data, and every menu change also shows or hides the chat widget.
 * Chapter-present popups are shown once per id, tracked by a PlayerPrefs flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DoozyUI;
using zaltanix.coreserver.calls.gachas;
using zaltanix.corebase;
using Zaltanix.Tasks;
using Zaltanix.ExtensionMethods;
using Zaltanix.Rings.Camera;
using Zaltanix.Rings.Base;
using Zaltanix.Kongregate.Analytics.Collectors;
using Newtonsoft.Json;

namespace Zaltanix.Rings.UI
{
    public class MenuProvider
    {
        /// <summary>
        /// Prefix of the PlayerPrefs keys used for the chapter-present flag; for an id "abc" the
        /// key is "CHAPTERPRESENT_abc".
        /// </summary>
        public static string CHAPTERPRESENT_PREFIX = "CHAPTERPRESENT_";

        /// <summary>
        /// Created lazily on the first push. A null stack and an empty stack both mean there is no
        /// pending data, and ResetStack drops it by setting it to null.
        /// </summary>
        private static Stack<BaseMenuData> menuStack;

        public MenuProvider()
        {
        }

        /// <summary>
        /// Always drops the pending menu data. Only when the flag is true does it also clear the
        /// current menu and the back link of every menu.
        /// </summary>
        public static void ResetStack(bool _eraseCurrentMenu = false)
        {
            menuStack = null;
            if (_eraseCurrentMenu)
            {
                currentMenu = null;
                ResetAllMenus();
            }
        }

        public static void ResetAllMenus()
        {
            // Casts the indices 0 through 54 to TYPE_MENU and looks each one up by name; an index
            // with no UI element yields null and is skipped.
            for (int i = 0; i < 55; ++i)
            {
                BaseMenuUI _element = MenuProvider.GetMenu<BaseMenuUI>((TYPE_MENU)i);
                if (_element != null)
                    _element.lastMenu = null;
            }
        }

        /// <summary>
        /// Data pushed here is read back by GetMenuData in last-in, first-out order.
        /// </summary>
        public static void AddMenuData(BaseMenuData _menuData)
        {
            if (menuStack == null)
                menuStack = new Stack<BaseMenuData>();

            menuStack.Push(_menuData);
        }

        /// <summary>
        /// Pops, so each pushed item is returned once. For example, after pushing A and then B, the
        /// calls return B, then A, then null. It also returns null before any push or after
        /// ResetStack.
        /// </summary>
        public static BaseMenuData GetMenuData()
        {
            if (menuStack != null)
            {
                if (menuStack.Count > 0)
                {
                    return menuStack.Pop();
                }
            }
            return null;
        }

        /// <summary>
        /// Changed only through SetCurrentMenu and ResetStack(true).
        /// </summary>
        public static BaseMenuUI currentMenu { get; private set; }

        /// <summary>
        /// True when no chat widget is found, or when its UI element is not visible.
        /// </summary>
        private static bool chatHidden => GetMenu<ChatWidget>(TYPE_MENU.ChatWidget) is var chat && chat != null ? !chat.uiElement.isVisible : true;

        /// <summary>
        /// Stores the new menu, clears the data stack if the new menu is the game menu, then shows
        /// or hides chat according to the menu's shouldHideChat.
        /// </summary>
        public static void SetCurrentMenu(BaseMenuUI _currentMenu)
        {
            currentMenu = _currentMenu;

            if (_currentMenu != null)
            {
                // The match is made on the element name against the enum's name string, so the
                // game menu must be registered under exactly "GameMenuUI".
                if (_currentMenu.uiElement.elementName.Equals(TYPE_MENU.GameMenuUI.ToString()))
                {
                    ResetStack();
                }
            }

            // A null menu counts as "don't hide", so clearing the current menu asks for chat to be
            // shown.
            if (ShouldCloseChatWidget(_currentMenu))
                WidgetChat(false);
            else
                WidgetChat(true);
        }

        private static bool ShouldCloseChatWidget(BaseMenuUI _currentMenu)
        {
            if (_currentMenu == null)
                return false;

            return _currentMenu.shouldHideChat;
        }

        /// <summary>
        /// Acts only when the state would change. Hiding goes back only when chat is visible.
        /// Showing opens it only when it is hidden and the tutorial is not running. Repeated calls
        /// in either direction do nothing.
        /// </summary>
        public static void WidgetChat(bool _enable)
        {
            if (!_enable && !chatHidden)
                GetMenu<ChatWidget>(TYPE_MENU.ChatWidget).GoBackMenu();
            else if (_enable && !TaskInitTutorial.TutorialRunnig && chatHidden)
                MenuProvider.GoNextMenu(GetMenu<ChatWidget>(TYPE_MENU.ChatWidget));
        }

        /// <summary>
        /// Set only through SetCurrentPopup; among the opening paths here, only EnableGenericPopup
        /// with no parent menu sets it.
        /// </summary>
        public static BasePopupUI currentPopup { get; private set; }

        public static void SetCurrentPopup(BasePopupUI _currentPopup)
        {
            currentPopup = _currentPopup;
        }

        public static T GetMenu<T>(TYPE_MENU _type)
        {
            return GetMenu<T>(_type.ToString());
        }

        /// <summary>
        /// Uses only the first element registered under the name. When none is found it returns
        /// default(T), which is null for component types.
        /// </summary>
        public static T GetMenu<T>(string _type)
        {
            var _elements = UIManager.GetUiElements(_type);
            if (_elements != null && _elements.Count > 0)
                return _elements[0].GetComponent<T>();
            return default(T);
        }

        /// <summary>
        /// The single-callback MultiPopupData constructor makes an ALERT popup with only an accept
        /// action.
        /// </summary>
        public static MultiPopupUI EnablePopup(string _title, string _message, Action _callback = null, BaseMenuUI _fromMenu = null)
        {
            return (EnableGenericPopup(TYPE_MENU.MultiPopupUI, new MultiPopupData(_title, _message, _callback), _fromMenu) as MultiPopupUI);
        }

        /// <summary>
        /// Makes a CONFIRMATION popup with accept and cancel texts taken from the BUILDER sheet.
        /// </summary>
        public static MultiPopupUI EnablePopup(string _title, string _message, Action _acceptCallback, Action _cancelCallback, BaseMenuUI _fromMenu = null)
        {
            return (EnableGenericPopup(TYPE_MENU.MultiPopupUI, new MultiPopupData(_title, _message, _acceptCallback, _cancelCallback), _fromMenu) as MultiPopupUI);
        }

        /// <summary>
        /// Same as the confirmation overload, but with caller-supplied button texts.
        /// </summary>
        public static MultiPopupUI EnablePopup(string _title, string _message, Action _acceptCallback, Action _cancelCallback, string acceptText, string cancelText, BaseMenuUI _fromMenu = null)
        {
            return (EnableGenericPopup(TYPE_MENU.MultiPopupUI, new MultiPopupData(_title, _message, _acceptCallback, _cancelCallback, acceptText, cancelText), _fromMenu) as MultiPopupUI);
        }

        /// <summary>
        /// The MultiPopupData resource constructor takes the result pair first and the other pair
        /// last, so the arguments are reordered here to match it.
        /// </summary>
        public static MultiPopupUI EnableResourcePopup(string _resourceID, int _amount, string _resourceIDResult, int _amountResult, Action _acceptCallback, Action _cancelCallback, BaseMenuUI _fromMenu = null)
        {
            return (EnableGenericPopup(TYPE_MENU.MultiPopupUI, new MultiPopupData(_resourceIDResult, _amountResult, _acceptCallback, _cancelCallback, _resourceID, _amount), _fromMenu) as MultiPopupUI);
        }

        public static HighLightItemPopup EnableHighLightPopup(GachaPrizesModel model, int _index, Action _acceptCallback = null, Action _cancelCallback = null, BaseMenuUI _fromMenu = null)
        {
            return (EnableGenericPopup(
                    TYPE_MENU.HighLightItemPopup,
                    new HighLightItemPopupData(model, _index),
                    _fromMenu) as
                HighLightItemPopup);
        }

        /// <summary>
        /// Unlike EnableGenericPopup, it does not ask CanOpen. With no parent menu, the popup only
        /// receives its data and is not shown.
        /// </summary>
        private static MultiPopupUI EnableMultiPopup(MultiPopupData _menuData, BaseMenuUI _fromMenu)
        {
            var current = _fromMenu != null ? _fromMenu : currentMenu;
            MultiPopupUI _popup = GetMenu<MultiPopupUI>(TYPE_MENU.MultiPopupUI);
            if (_popup != null)
            {
                _popup.SetData(_menuData);
                if (current != null)
                {
                    // The popup copies hideCity from the menu it opens over.
                    _popup.hideCity = current.hideCity;

                    current.GoNextMenu(_popup, false, true);
                }
            }
            return _popup;
        }

        /// <summary>
        /// True only when the stored flag equals 1; a missing key or any other value gives false.
        /// </summary>
        public static bool IsShowedPresentChapter(string _idChar)
        {
            string KEYCHAPTERPRESENT = CHAPTERPRESENT_PREFIX + _idChar;
            if (PlayerPrefs.HasKey(KEYCHAPTERPRESENT))
            {
                var _valueChapter = PlayerPrefs.GetInt(KEYCHAPTERPRESENT);
                return _valueChapter == 1;
            }
            return false;
        }

        /// <summary>
        /// Show-once logic: a missing key reads as 0, which opens the popup and then stores 1, so
        /// later calls for the same id do nothing. The flag is stored right after the open request,
        /// whatever its outcome.
        /// </summary>
        public static void EnablePresentChapterPopup(string _idChar, string _keyZone, Action _acceptCallback, bool _forceGameMenuInitialize = false, BaseMenuUI _fromMenu = null)
        {
            string KEYCHAPTERPRESENT = CHAPTERPRESENT_PREFIX + _idChar;
            var _value = PlayerPrefs.GetInt(KEYCHAPTERPRESENT, 0);
            if (_value == 0)
            {
                MenuProvider.EnableGenericPopup(
                    TYPE_MENU.BossChapterPopupUI,
                    new BossChapterPopupData(
                        _idChar,
                        _keyZone,
                        _forceGameMenuInitialize,
                        _acceptCallback),
                    _fromMenu);
                PlayerPrefs.SetInt(KEYCHAPTERPRESENT, 1);
            }
        }

        /// <summary>
        /// Returns early while the level-up popup is already initialized. The analytics event is
        /// therefore sent only when a new popup is requested.
        /// </summary>
        public static void EnableLevelUpPopup(int _level, RingsGameStaticModel _ringsStaticModel, BaseMenuUI _fromMenu = null)
        {
            var _popup = MenuProvider.GetMenu<BasePopupUI>(TYPE_MENU.LevelUpPopupUI);
            if (_popup != null && _popup.IsInitialized())
                return;

            var _collector = new LevelUpCollector();
            KongregateAPI.GetAPI().Analytics.AddEvent("player_level_ups",
                _collector.Collect(_level));

            MenuProvider.EnableGenericPopup(TYPE_MENU.LevelUpPopupUI, new LevelUpPopupUIData(_level, _ringsStaticModel, null), _fromMenu);
        }

        /// <summary>
        /// The guard checks the level-up popup, not the daily streak popup. While a level-up popup
        /// is initialized, no daily streak popup is opened.
        /// </summary>
        public static void EnableDailyStreakPopup(BaseMenuUI _fromMenu = null)
        {
            var _popup = MenuProvider.GetMenu<BasePopupUI>(TYPE_MENU.LevelUpPopupUI);
            if (_popup != null && _popup.IsInitialized())
                return;

            MenuProvider.EnableGenericPopup(TYPE_MENU.DailyStreakPopupUI, new DailyStreakPopupUIData(), _fromMenu);
        }

        /// <summary>
        /// Idempotent: a second call while the waiting popup is initialized does nothing. The popup
        /// opens over the current menu with empty base data.
        /// </summary>
        public static void LoadingOn()
        {
            var _loading = MenuProvider.GetMenu<BasePopupUI>(TYPE_MENU.WaitingServerPopupUI);
            if (_loading != null && _loading.IsInitialized())
                return;

            MenuProvider.EnableGenericPopup(TYPE_MENU.WaitingServerPopupUI, new BasePopupData(), null);
        }

        /// <summary>
        /// Closes the waiting popup only when it is initialized, so calling this without a matching
        /// LoadingOn has no effect.
        /// </summary>
        public static void LoadingOff()
        {
            var _loading = MenuProvider.GetMenu<BasePopupUI>(TYPE_MENU.WaitingServerPopupUI);
            if (_loading == null || !_loading.IsInitialized())
                return;
            _loading.GoBackMenu();
        }

        /// <summary>
        /// Shared opening path. The parent is the given menu or, failing that, the current menu.
        /// Data is set before CanOpen is asked and stays set if CanOpen refuses; the popup is
        /// returned either way, and null is returned only when no popup element exists.
        /// </summary>
        private static BasePopupUI EnableGenericPopup(TYPE_MENU _typeMenu, BasePopupData _menuData, BaseMenuUI _fromMenu)
        {
            var current = _fromMenu != null ? _fromMenu : currentMenu;
            BasePopupUI _popup = GetMenu<BasePopupUI>(_typeMenu);
            if (_popup != null)
            {
                _popup.SetData(_menuData);
                if (!_popup.CanOpen())
                    return _popup;

                if (current != null)
                {
                    _popup.hideCity = current.hideCity;
                    current.GoNextMenu(_popup, false, true);
                }
                else
                {
                    // With no menu to navigate from, the popup is shown, initialized and
                    // registered as the current popup directly, in that order.
                    DoozyUI.UIManager.ShowUiElement(_popup.uiElement.elementName);
                    _popup.Initialize();
                    SetCurrentPopup(_popup);
                    _popup.CheckChangeMenu();
                }
            }
            return _popup;
        }

        public static ItemInfoPopupUI EnableItemInfoPopup(string _itemID, Action _closeCallback = null, BaseMenuUI _fromMenu = null, bool _isMemory = false)
        {
            return EnableItemPopup(new ItemInfoPopupData(_itemID, _isMemory, _closeCallback), _fromMenu);
        }

        /// <summary>
        /// Like EnableGenericPopup but without the CanOpen check. With no parent menu, the popup
        /// only receives its data.
        /// </summary>
        public static ItemInfoPopupUI EnableItemPopup(ItemInfoPopupData _menuData, BaseMenuUI _fromMenu = null)
        {
            var current = _fromMenu != null ? _fromMenu : currentMenu;
            ItemInfoPopupUI _popup = GetMenu<ItemInfoPopupUI>(TYPE_MENU.ItemInfoPopupUI);
            if (_popup != null)
            {
                _popup.SetData(_menuData);
                if (current != null)
                {
                    _popup.hideCity = current.hideCity;
                    current.GoNextMenu(_popup, false, true);
                }
            }
            return _popup;
        }

        /// <summary>
        /// Goes back from the current popup but does not clear currentPopup.
        /// </summary>
        public static void DisablePopup()
        {
            if (currentPopup != null)
                currentPopup.GoBackMenu();
        }

        /// <summary>
        /// Expects a non-null menu. If there is a current menu, it navigates from it. Otherwise it
        /// shows the game menu, makes it current and navigates from it, unless the game menu is in
        /// the battle scene. In that case the target is shown and initialized directly, and it is
        /// made current only if it is not a popup. If no game menu is found, nothing happens.
        /// </summary>
        public static void GoNextMenu(BaseMenuUI _nextMenu)
        {
            // Always false on every path of this method.
            var _from_menu = false;
            if (!_nextMenu.CanOpen())
                return;

            if (currentMenu != null)
                currentMenu.GoNextMenu(_nextMenu, _from_menu, true);
            else
            {
                var _gameMenu = GetMenu<GameMenuUI>(TYPE_MENU.GameMenuUI);
                if (_gameMenu != null)
                {
                    if (!_gameMenu.isInBattleScene)
                    {
                        DoozyUI.UIManager.ShowUiElement(_gameMenu.uiElement.elementName);
                        SetCurrentMenu(_gameMenu);
                        currentMenu.GoNextMenu(_nextMenu, _from_menu, true);
                    }
                    else
                    {
                        DoozyUI.UIManager.ShowUiElement(_nextMenu.uiElement.elementName);
                        if (!_nextMenu.IsPopup())
                            MenuProvider.SetCurrentMenu(_nextMenu);
                        _nextMenu.Initialize();
                        _nextMenu.CheckChangeMenu();
                    }
                }
            }
        }

        /// <summary>
        /// No effect when there is no current menu.
        /// </summary>
        public static void GoBackMenu()
        {
            if (currentMenu != null)
                currentMenu.GoBackMenu();
        }
    }
}
