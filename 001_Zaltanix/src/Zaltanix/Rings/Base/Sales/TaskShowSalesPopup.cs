/*
 * Task that completes as soon as it starts. It also exposes static, PlayerPrefs-backed values for
 * popup and sale bookkeeping, and these persist between sessions.
 */
using zaltanix.taskmanager;
using UnityEngine;

namespace Zaltanix.Rings.Base.Sales
{
    public class TaskShowSalesPopup : Task
    {
        private const string KEY_LAST_DAY_SHOW_SALES_POPUP = "TaskShowSalesPopup_lastDayShown";
        private const string KEY_LAST_DAY_SHOW_ACTIVITY_POPUP = "TaskShowSalesPopup_lastDayShown";

        /// <summary>
        /// Public and mutable. The properties read this field on every access, so reassigning it
        /// changes which stored entry they use.
        /// </summary>
        public static string KEY_SALE_SHOWN = "KeySalesPopupShown";
        public static string KEY_ACTIVITY_SHOWN = "KeySalesPopupShown";

        public static string lastSaleShown
        {
            get
            {
                // Returns an empty string when nothing has been stored yet.
                return PlayerPrefs.GetString(KEY_SALE_SHOWN, string.Empty);
            }
            set
            {
                PlayerPrefs.SetString(KEY_SALE_SHOWN, value);
            }
        }

        public static int lastDayShowSalePopup
        {
            get
            {
                // Returns -1 until a day has been stored.
                return PlayerPrefs.GetInt(KEY_LAST_DAY_SHOW_SALES_POPUP, -1);
            }
            set
            {
                PlayerPrefs.SetInt(KEY_LAST_DAY_SHOW_SALES_POPUP, value);
            }
        }

        public static int lastDayShowActivityPopup
        {
            get
            {
                // Also returns -1 when nothing is stored under its key.
                return PlayerPrefs.GetInt(KEY_LAST_DAY_SHOW_ACTIVITY_POPUP, -1);
            }
            set
            {
                PlayerPrefs.SetInt(KEY_LAST_DAY_SHOW_ACTIVITY_POPUP, value);
            }
        }

        /// <summary>
        /// Calls Complete at once, so the task manager moves straight to the next task.
        /// </summary>
        protected override void DoStart()
        {
            Complete();
        }
    }
}
