// What the game's prefabs hold for some menus beyond what wiring makes: the hero page's info popups (roles and stats:
// their texts' keys, an entry for each role and stat, the page's role icon and its stat rows touched to explain a
// stat), the rings menu's tab labels on their tabs, the inventory's lists in the scroll views its tabs show, and the
// shop's entry prefab. Called by MenuCanvas.Build after Meta.SetUp.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Rings.UI;

namespace Host
{
    public static class MenuParts
    {
        /// <summary>The hero page's stats in the order its rows show them (AllStatsWidget: the critical ones last).</summary>
        static readonly string[] Stats = { "HP", "ATK", "DEF", "INTE", "AGI", "MAG_DEF", "CRIT", "CRIT_DMG" };

        public static void SetUp(Dictionary<Type, Component> menus)
        {
            // the roles: an entry for each role, named by it (the popup selects the hero's by name)
            var roles = (RolesPopup)menus[typeof(RolesPopup)];
            Build.Set(roles, "titleKey", "BU_ROLES_TITLE");
            Build.Set(roles, "SUBtitleKey", "BU_ROLES_SUBTITLE");
            var roleEntries = Enum.GetNames(typeof(ROL_TYPE)).Where(r => r != nameof(ROL_TYPE.NONE)).Select(r => Build.Child<RolEntry>(roles.transform, r,
                ("RoleName", r), ("roleNameKey", "BU_" + r), ("roleDescriptionKey", "BU_" + r + "_DESC"))).ToArray();
            Build.Set(roles, "entries", roleEntries);

            // (the entries set themselves up in Start, with the scene: the popup hides after that)
            Build.Add<StartHidden>(roles.gameObject, ("afterStart", true));

            // the stats: an entry for each stat, named by it
            var stats = (StatsPopup)menus[typeof(StatsPopup)];
            Build.Set(stats, "titleKey", "BU_STATS_TITLE");
            Build.Set(stats, "descriptionOneKey", "BU_STATS_TEXT_ONE");
            Build.Set(stats, "descriptionTwoKey", "BU_STATS_TEXT_TWO");
            Build.Set(stats, "entries", Stats.Select(s => Build.Child<StatEntry>(stats.transform, s, ("StatName", s), ("statDescriptionKey", "BU_STAT_" + s + "_DESC"))).ToArray());

            Build.Add<StartHidden>(stats.gameObject, ("afterStart", true));

            // the hero page: its role icon is the title's (whose sprite, ROL_x, names the role), and a stat's row,
            // touched, explains the stat (its icon's sprite, stat_x, names it)
            var hero = (OneCharMenuUI)menus[typeof(OneCharMenuUI)];
            Build.Set(hero, "iconRole", hero.charTitleWidget.iconRole);
            var rows = hero.allStatsWidget.statWidgets;
            for (int i = 0; i < rows.Count && i < Stats.Length; i++)
            {
                // (the name with the icon, or alone when there is none: each in the part the row shows)
                rows[i].icon.transform.SetParent(rows[i].iconGO.transform, false);
                rows[i].nameStat.transform.SetParent(rows[i].iconGO.transform, false);
                rows[i].noIconNameStat.transform.SetParent(rows[i].noIconGO.transform, false);
                var icon = Build.Ensure<Image>(rows[i].gameObject);
                icon.sprite = Sprite.Create(null, new Rect(), Vector2.zero);
                icon.sprite.name = "stat_" + Stats[i];
                Build.Ensure<Button>(rows[i].gameObject).onClick.AddListener(() => hero.OnStatClicked(icon));
            }

            // the rings menu: each tab's label is on its tab
            var rings = menus[typeof(RingsMenuUI)];
            var tabs = Get<List<RectTransform>>(rings, "tabs");
            var labels = Get<List<TMPro.TextMeshProUGUI>>(rings, "tabsLabels");
            for (int i = 0; i < tabs.Count && i < labels.Count; i++) labels[i].transform.SetParent(tabs[i], false);

            // the inventory: each list (whose rows the menu copies beside its first one) in the scroll view its tab shows
            var inventory = menus[typeof(InventoryMenuUI)];
            foreach (var (list, view) in new[] { ("resourceWidget", "mainResourcesScrollView"), ("essencesWidget", "essencesScrollView"), ("memoriesWidget", "memoriesScrollView") })
                Get<Component>(inventory, list).transform.SetParent(Get<GameObject>(inventory, view).transform, false);

            // the shop's section copies its entries from a prefab (a button widget: its button and label), not from the scene
            var section = Build.Wire((ShopMenuUI)menus[typeof(ShopMenuUI)]).shopSection;
            section.entryPrefab.gameObject.SetActive(false);
            section.entryPrefab = Build.Prefab<ButtonWidget>("ShopEntry");
        }

        static T Get<T>(object target, string field)
        {
            return (T)target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(target);
        }
    }
}
