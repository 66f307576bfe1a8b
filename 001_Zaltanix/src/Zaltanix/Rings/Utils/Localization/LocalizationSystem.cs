/*
 * Looks up text with Language.Get, using the enum member's name as the sheet name, so each
 * ECategory name must match a sheet; ECategory.STORE reads the STORE sheet.
 */
using System;
using Zaltanix.Rings.UI;

namespace Zaltanix.Rings.Utils.Localization
{
    public static class LocalizationSystem
    {
        public enum ECategory
        {
            BUILDER,
            SKILLS,
            TUTORIAL,
            STATS,
            EVENTS,
            NOTIFICATIONS,
            NETWORK,
            ADS,
            STORE,
            ITEMS,
            CHAPTERS,
            BATTLE,
            MESSAGES

        }

        public static String Localize(String key, ECategory category)
        {
            return Language.Get(key, category.ToString());
        }
    }
}
