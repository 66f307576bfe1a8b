/*
 * Switches a character menu between its sections by enabling the one widget whose status matches
 * the current status and disabling the others. UpdateData records the previous status and calls
 * RefreshStatus. When the status has changed, the matching widget is enabled after a 0.2 s delay
 * through a coroutine. Any pending delayed enable is stopped at the start of every refresh, so
 * only the latest one can fire. FreeSections releases the item-info and skill-info widgets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Zaltanix.Rings.UI
{
    public class OneCharTransitionController : MonoBehaviour
    {
        /// <summary>
        /// Both status fields start at STATS, the first enum value, so a first RefreshStatus
        /// without UpdateData counts as unchanged.
        /// </summary>
        private ONECHAR_MENU_STATUS status;
        private ONECHAR_MENU_STATUS lastStatus;
        private Coroutine enableWidgetRoutine;

        public CraftAreaItemInfoWidget craftAreaItemInfo;

        public CraftAreaSkillInfoWidget craftAreaSkillInfo;

        public List<MenuWithStatus> menus;

        [System.Serializable]
        public class MenuWithStatus
        {
            public BaseWidget widget;
            public ONECHAR_MENU_STATUS status;
        }

        public enum ONECHAR_MENU_STATUS
        {
            STATS,
            ITEM_INFO,
            CRAFTING,
            SKILLS
        }

        public void FreeSections()
        {
            craftAreaItemInfo.FreeResources();
            craftAreaSkillInfo.FreeResources();
        }

        public void UpdateData(ONECHAR_MENU_STATUS _status)
        {
            lastStatus = status;
            status = _status;
            RefreshStatus();
        }

        private IEnumerator EnableWidget(MenuWithStatus menuWidget, float _time = 0.2f)
        {
            yield return new WaitForSeconds(_time);
            menuWidget.widget.Enable();
        }

        public void RefreshStatus()
        {
            MenuWithStatus menuWidget = null;
            bool SameStatus = lastStatus == status;
            // Cancelling here stops an earlier delayed Enable from turning on a widget that this
            // refresh is about to disable.
            if (enableWidgetRoutine != null)
            {
                StopCoroutine(enableWidgetRoutine);
                enableWidgetRoutine = null;
            }
            foreach (MenuWithStatus menu in menus)
            {
                if (menu.status != status)
                {
                    menu.widget.Disable();
                }
                else
                {
                    // If several entries share the status, the last one in the list is the one
                    // enabled, and the earlier ones are left as they are.
                    menuWidget = menu;
                }
            }

            // With no matching entry, every widget stays disabled.
            if (menuWidget != null)
            {
                // Re-selecting the current section enables the widget at once. A real switch waits
                // 0.2 s, the default delay of EnableWidget.
                if (SameStatus)
                {
                    menuWidget.widget.Enable();
                }
                else
                {
                    enableWidgetRoutine = StartCoroutine(EnableWidget(menuWidget));
                }
            }
        }
    }
}
