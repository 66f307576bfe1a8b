// What the game's prefabs hold for the battle's menus beyond what wiring makes: called by MenuCanvas.Build with its
// menus, before they are wired.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Zaltanix.Rings.UI;

namespace Host
{
    public static class BattleMenus
    {
        /// <summary>Rivals and ranking rows of the arena menu (its MAX_RIVALS).</summary>
        const int Rivals = 10;

        public static void SetUp(Dictionary<Type, Component> menus)
        {
            // the end screen lays its rewards out in a grid (ConfigureRewardsGrid pads it)
            if (menus.TryGetValue(typeof(EndBattleMenu), out var end))
                Build.Set(end, "rewardsGrid", Build.UIObject("rewardsGrid", end.transform).AddComponent<GridLayoutGroup>().gameObject);

            // the arena's rivals, ranking and seasons each scroll their content; a rival's entry is chosen with its button
            var arena = (ArenaMenuUI)menus[typeof(ArenaMenuUI)];
            foreach (var name in new[] { "rivalsScroll", "rankingScroll", "seasonScroll" })
            {
                var scroll = Build.UIObject(name, arena.transform).AddComponent<ScrollRect>();
                scroll.content = Build.UIObject("Content", scroll.transform).GetComponent<RectTransform>();
                Build.Set(arena, name, scroll.gameObject);
            }
            Build.Set(arena, "playerEntries", Enumerable.Range(0, Rivals).Select(i =>
            {
                var entry = Build.Child<PlayerArenaEntry>(arena.transform, "playerEntries" + i);
                entry.transform.Find("button").GetComponent<Button>().onClick.AddListener(entry.SetSelected);
                return entry;
            }).ToArray());
            Build.ListElementsOf["ArenaMenuUI.rankingEntries"] = Rivals;
        }
    }
}
