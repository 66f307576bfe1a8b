// What the game's prefabs and scene hold for the meta menus (missions, ...) beyond what wiring makes: called by
// MenuCanvas.Build with its menus, after the prefabs are made.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEditor.Events;
using UnityEngine;
using Zaltanix.Rings.UI;

namespace Host
{
    public static class Meta
    {
        /// <summary>The video ads' providers on the VideoAdSystem's object (the ProjectContext prefab's): the ad service's stand-in.</summary>
        public static void VideoAds(zaltanix.video.VideoAdSystem system)
        {
            var provider = system.GetComponent<zaltanix.video.IronSourceVideoAdProvider>() ?? system.gameObject.AddComponent<zaltanix.video.IronSourceVideoAdProvider>();
            system.adProviders = new zaltanix.video.VideoAdProvider[] { provider };
        }

        /// <summary>The local push notifications the game schedules when it leaves (the ProjectContext prefab's): energy full and free rune.</summary>
        public static void Notifications(GameObject projectContext)
        {
            Build.Ensure<Zaltanix.Rings.Kernel.NotificationEnergy>(projectContext);
            Build.Ensure<Zaltanix.Rings.Kernel.NotificationFreeRune>(projectContext);
        }

        public static void SetUp(Dictionary<Type, Component> menus)
        {
            // the hero page's stats: one widget for each of the character's stats (crit and crit damage last)
            Build.ListElementsOf["AllStatsWidget.statWidgets"] = 8;
            // the rings menu: a tab for each stat a ring improves, three equipped slots
            foreach (var field in new[] { "tabs", "tabsLabels", "tabsShine", "upgradeButtons" }) Build.ListElementsOf["RingsMenuUI." + field] = 8;
            Build.ListElementsOf["RingsMenuUI.ringSlots"] = 3;
            // the friends menu makes a widget for each friend and suggested player
            Build.ListElementsOf["FriendsMenuUI.friendsList"] = Build.ListElementsOf["FriendsMenuUI.suggestedFriendsList"] = 0;
            // the daily streak's five days, the activity bar's four steps
            Build.ListElementsOf["DailyStreakPopupUI.dailyWidgets"] = 5;
            Build.ListElementsOf["ActivityRewardWidget.staticData"] = 4;
            // the summon menu: a rune widget for each spin of the game data
            Build.ListElementsOf["SummonMenuUI.summonWidgets"] = Game.StaticData != null ? Game.StaticData.GachaSpins.Count() : 3;
            // the ring's level sits on a badge shown with it
            var rings = (RingsMenuUI)menus[typeof(RingsMenuUI)];
            Build.Wire(rings);
            Badge(rings, "slotRingLevel", null);

            // a ring of the list is selected by touching it
            var ringWidget = Build.Prefab<RingCompleteWidget>("RingCompleteWidget");
            Click(ringWidget.GetComponent<UnityEngine.UI.Button>() ?? ringWidget.gameObject.AddComponent<UnityEngine.UI.Button>(), ringWidget.OnRingClick);

            // the island's construction: the main menu's build button opens the buildings to choose from (no code opens
            // it: the scene's button does), and each building's card is chosen by touching it
            var game = (GameMenuUI)menus[typeof(GameMenuUI)];
            var selection = (BuildingSelectionMenu)menus[typeof(BuildingSelectionMenu)];
            var build = Build.UIObject("BuildButton", game.transform).AddComponent<UnityEngine.UI.Button>();
            build.onClick.AddListener(() => game.GoNextMenu(selection));
            // and its cancel button stops choosing where the new building goes, before the camera reaches the place
            var manager = (BuildingConstructorManager)Build.Shared[typeof(BuildingConstructorManager)];
            Build.UIObject("CancelBuildButton", game.transform).AddComponent<UnityEngine.UI.Button>().onClick.AddListener(manager.OnPlaceholderCancelled);
            var card = Build.Prefab<BuildingCardWidget>("BuildingCardWidget");
            Click(card.GetComponent<UnityEngine.UI.Button>() ?? card.gameObject.AddComponent<UnityEngine.UI.Button>(), card.ButtonClick);

            // the summon: the rune chosen is used by the summon button
            var summon = (SummonMenuUI)menus[typeof(SummonMenuUI)];
            // (its bars are panels of their own, which it shows and hides)
            foreach (var bar in new[] { "bottomBar", "leftBar", "offer" })
            {
                var element = Build.UIObject(bar, summon.transform).AddComponent<DoozyUI.UIElement>();
                element.elementName = bar;
                Build.Set(summon, bar, element);
            }
            Build.Wire(summon);
            var useRune = Get<GameObject>(summon, "useRuneButton");
            Click(useRune.GetComponent<UnityEngine.UI.Button>() ?? useRune.AddComponent<UnityEngine.UI.Button>(), summon.DoUseRune);

            // the sales' buy buttons
            foreach (var sale in new Component[] { menus[typeof(SalesPopupA)], menus[typeof(SalesPopupB)] })
            {
                Build.Wire((MonoBehaviour)sale);
                foreach (var buy in sale.GetComponentsInChildren<BuySaleButtonController>(true)) Build.Ensure<UnityEngine.UI.Button>(buy.gameObject);
            }

            // counters shown on a badge of their own (the code shows and hides the badge): the main menu's quests and
            // inbox counters on their buttons, the missions' tab counters
            Build.Wire(game);
            Badge(game, "collectQuestsAmount", Get<GameObject>(game, "questButton").transform);
            Badge(game, "newInboxAmount", Get<GameObject>(game, "inBoxButton").transform);
            var quests = (QuestMenuUI)menus[typeof(QuestMenuUI)];
            Build.Wire(quests);
            Badge(quests, "dailyCountQuests", null);
            Badge(quests, "defaultCountQuests", null);

            // the friends menu's invite button sends the nick written
            var friendsMenu = (FriendsMenuUI)menus[typeof(FriendsMenuUI)];
            Build.UIObject("AddFriendButton", friendsMenu.transform).AddComponent<UnityEngine.UI.Button>().onClick.AddListener(() => friendsMenu.AddFriend());
            // a friend's gift button sends the gift, its delete button marks it to be deleted
            var friendWidget = Build.Prefab<FriendWidget>("FriendWidget");
            Click(Get<Component>(friendWidget, "sendGiftButton").GetComponent<UnityEngine.UI.Button>(), friendWidget.OnSendGiftClicked);
            Click(Build.Ensure<UnityEngine.UI.Button>(Get<GameObject>(friendWidget, "deleteButton")), friendWidget.OnDeleteSelected);

            // the activity bar's steps are the activity quests; the daily streak opens from its button (no code opens it:
            // the scene's button does)
            var activity = menus[typeof(ActivityRewardMenuUI)];
            Build.Wire((MonoBehaviour)activity);
            foreach (var bar in new Component[] { game, activity }.SelectMany(m => m.GetComponentsInChildren<ActivityRewardWidget>(true)))
                for (int i = 0; i < bar.staticData.Count; i++)
                    bar.staticData[i].idQuestTemplate = "Q_ACTIVITY_" + (i + 1);
            Build.UIObject("DailyStreakButton", game.transform).AddComponent<UnityEngine.UI.Button>().onClick.AddListener(() => MenuProvider.EnableDailyStreakPopup());

            // the hero page shows one of its areas at a time: the stats, an item's info, the crafting or a skill's info
            var hero = (OneCharMenuUI)menus[typeof(OneCharMenuUI)];
            Build.Wire(hero);
            var transition = hero.craftingWidget.transitionController;
            // (their parts lie deeper than wiring goes from the menu)
            transition.craftAreaItemInfo.oneButtonGO = transition.craftAreaItemInfo.twoButtonsGO = null;
            transition.craftAreaSkillInfo.levelList = null;
            WireAll(transition);
            // a skill's materials show their icon and amount, no name (the code writes them the placeholder "NAME")
            foreach (var item in transition.craftAreaSkillInfo.itemsList)
            {
                UnityEngine.Object.DestroyImmediate(item.textLabel.gameObject);
                item.textLabel = null;
            }
            transition.menus = new List<OneCharTransitionController.MenuWithStatus>
            {
                Area(hero.allStatsWidget, OneCharTransitionController.ONECHAR_MENU_STATUS.STATS),
                Area(transition.craftAreaItemInfo, OneCharTransitionController.ONECHAR_MENU_STATUS.ITEM_INFO),
                Area(Build.Wire(Build.UIObject("craftAreaCrafting", transition.transform).AddComponent<CraftAreaCraftingWidget>()), OneCharTransitionController.ONECHAR_MENU_STATUS.CRAFTING),
                Area(transition.craftAreaSkillInfo, OneCharTransitionController.ONECHAR_MENU_STATUS.SKILLS),
            };

            // the inventory's first line of essences (the fusion crystals) and of memories are their templates' own
            var inventory = (InventoryMenuUI)menus[typeof(InventoryMenuUI)];
            Build.Wire(inventory);
            var essences = Get<InventoryEssencesWidget>(inventory, "essencesWidget");
            Build.Set(inventory, "essencesWidgets", new List<InventoryEssencesWidget> { essences });
            // an essence's or memory's icon opens its info (the rows copied from these templates call their own copies)
            IconClicks(essences, "essences", essences.OnIconClick);
            var memories = Get<InventoryMemoriesWidget>(inventory, "memoriesWidget");
            Build.Set(inventory, "memoriesWidgets", new List<InventoryMemoriesWidget> { memories });
            IconClicks(memories, "memories", memories.OnIconClick);

            // the message popup's buttons are button widgets (it writes their labels)
            var popup = (MultiPopupUI)menus[typeof(MultiPopupUI)];
            Build.Wire(popup);
            foreach (var button in new[] { popup.acceptConfirmationButton, popup.cancelConfirmationButton, popup.acceptResourcesButton, popup.cancelResourcesButton, popup.acceptAlertButton })
                if (button.GetComponent<ButtonWidget>() == null) Build.Wire(button.gameObject.AddComponent<ButtonWidget>());
            // (each pair of buttons in its group, which the popup shows by its kind)
            popup.acceptConfirmationButton.transform.SetParent(popup.buttonsConfirmation.transform, false);
            popup.cancelConfirmationButton.transform.SetParent(popup.buttonsConfirmation.transform, false);
            popup.acceptResourcesButton.transform.SetParent(popup.buttonsResources.transform, false);
            popup.cancelResourcesButton.transform.SetParent(popup.buttonsResources.transform, false);
            popup.acceptAlertButton.transform.SetParent(popup.buttonsAlert.transform, false);
            popup.resourceWidget.transform.SetParent(popup.buttonsResources.transform, false);
            popup.resourceWidgetResult.transform.SetParent(popup.buttonsResources.transform, false);

            // the tutorial's popup (the explorer's unlocking too) types its text with a sound
            var tutorialPopup = menus[typeof(Zaltanix.Rings.UI.Tutorial.TutorialPopupController)];
            Build.Set(tutorialPopup, "audioSource", Build.Ensure<AudioSource>(tutorialPopup.gameObject));

            // the toasts' queue runs on the canvas (the popup it shows is hidden between toasts)
            var toast = (NotificationPopupUI)menus[typeof(NotificationPopupUI)];
            Build.Wire(toast);
            Get<NotificationPopupController>(toast, "notificationPopupController").transform.SetParent(toast.transform.parent, false);

            // a mission's container fades with its canvas group (MissionWidget.Initialize)
            var mission = Build.Prefab<MissionWidget>("MissionWidget");
            if (mission.container.GetComponent<CanvasGroup>() == null) mission.container.gameObject.AddComponent<CanvasGroup>();
            Click(mission.collectButton.button, mission.OnCollectClick);
            // (an inbox message's too, InboxItemWidget.Initialize)
            Build.Ensure<CanvasGroup>(Build.Prefab<InboxItemWidget>("InboxItemWidget").container.gameObject);
        }

        static void IconClicks(Component widget, string listField, UnityEngine.Events.UnityAction<int> onIconClick)
        {
            int index = 0;
            foreach (var row in Get<System.Collections.IList>(widget, listField))
            {
                var icon = (Component)row.GetType().GetField("resourceIcon").GetValue(row);
                var button = icon.GetComponent<UnityEngine.UI.Button>() ?? icon.gameObject.AddComponent<UnityEngine.UI.Button>();
                if (button.onClick.GetPersistentEventCount() == 0) UnityEventTools.AddIntPersistentListener(button.onClick, onIconClick, index);
                index++;
            }
        }

        // A text the code shows by its parent: under the given object, or a badge of its own in the menu.
        static void Badge(Component menu, string field, Transform parent)
        {
            var text = Get<Component>(menu, field).transform;
            if (text.parent == menu.transform) text.SetParent(parent ?? Build.UIObject(field + "Badge", menu.transform).transform, false);
        }

        static T Get<T>(object target, string field)
        {
            return (T)target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).GetValue(target);
        }

        // Wires every game component under the object (each as deep as wiring goes from it).
        static void WireAll(Component root)
        {
            foreach (var c in root.GetComponentsInChildren<MonoBehaviour>(true))
                if (c.GetType().Assembly == typeof(OneCharMenuUI).Assembly) Build.Wire(c);
        }

        static OneCharTransitionController.MenuWithStatus Area(BaseWidget widget, OneCharTransitionController.ONECHAR_MENU_STATUS status)
        {
            return new OneCharTransitionController.MenuWithStatus { widget = widget, status = status };
        }

        // The button's inspector call (a copy of the prefab calls its own copy of the target), once.
        static void Click(UnityEngine.UI.Button button, UnityEngine.Events.UnityAction call)
        {
            if (button.onClick.GetPersistentEventCount() == 0) UnityEventTools.AddPersistentListener(button.onClick, call);
        }
    }
}
