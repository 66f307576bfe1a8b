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
        public static void SetUp(Dictionary<Type, Component> menus)
        {
            // the end screen lays its rewards out in a grid (ConfigureRewardsGrid pads it)
            if (menus.TryGetValue(typeof(EndBattleMenu), out var end))
                Build.Set(end, "rewardsGrid", Build.UIObject("rewardsGrid", end.transform).AddComponent<GridLayoutGroup>().gameObject);

            // a rival's entry (the menu canvas lays the arena's pages out) is chosen with its button
            var arena = (ArenaMenuUI)menus[typeof(ArenaMenuUI)];
            foreach (var entry in arena.GetComponentsInChildren<PlayerArenaEntry>(true))
            {
                var button = entry.transform.Find("button");
                if (button != null) button.GetComponent<Button>().onClick.AddListener(entry.SetSelected);
            }

            DesignerTools.EditorButton((GameMenuUI)menus[typeof(GameMenuUI)]);
        }
    }
}
