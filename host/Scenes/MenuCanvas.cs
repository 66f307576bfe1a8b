// The menu canvas (the game's UI prefab, carried by Game_Rings, Battle_Rings and Tower_Rings, with the UI's camera and
// sounds): every menu and popup
// on its own object with a DoozyUI UIElement named as TYPE_MENU says (MenuProvider finds them by that name), hidden
// until the game shows them; the widgets the menus fill in place, and the prefabs they instantiate.
using System;
using System.Collections.Generic;
using System.Linq;
using DoozyUI;
using UnityEngine;
using UnityEngine.UI;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.Config;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Rings.Gacha;
using Zaltanix.Rings.Tower;
using Zaltanix.Rings.Tower.UI;
using Zaltanix.Rings.UI;
using Zaltanix.Rings.UI.Tutorial;
using Zaltanix.UI.Menus;
using Zaltanix.UI.Widgets;
using zaltanix.game.testui;

namespace Host
{
    public static class MenuCanvas
    {
        /// <summary>The element name (a TYPE_MENU value) and the component of each menu, popup and designer menu.</summary>
        public static readonly (string name, Type type)[] Menus =
        {
            (nameof(TYPE_MENU.GameMenuUI), typeof(GameMenuUI)),
            (nameof(TYPE_MENU.OneCharMenuUI), typeof(OneCharMenuUI)),
            (nameof(TYPE_MENU.ShopMenuUI), typeof(ShopMenuUI)),
            (nameof(TYPE_MENU.MultiPopupUI), typeof(MultiPopupUI)),
            (nameof(TYPE_MENU.ChatWidget), typeof(ChatWidget)),
            (nameof(TYPE_MENU.ChapterMenuUI), typeof(ChapterMenuUI)),
            (nameof(TYPE_MENU.ChatMenuUI), typeof(ChatMenuUI)),
            (nameof(TYPE_MENU.ArenaMenuUI), typeof(ArenaMenuUI)),
            (nameof(TYPE_MENU.MapMenuUI), typeof(MapMenuUI)),
            (nameof(TYPE_MENU.EndBattleMenu), typeof(EndBattleMenu)),
            (nameof(TYPE_MENU.CharactersMenuUI), typeof(CharactersMenuUI)),
            (nameof(TYPE_MENU.WaitingServerPopupUI), typeof(WaitingServerPopupUI)),
            (nameof(TYPE_MENU.TutorialPopup), typeof(TutorialPopupController)),
            (nameof(TYPE_MENU.SummonMenuUI), typeof(SummonMenuUI)),
            (nameof(TYPE_MENU.LoginPopupUI), typeof(LoginPopupUI)),
            (nameof(TYPE_MENU.LevelUpPopupUI), typeof(LevelUpPopupUI)),
            (nameof(TYPE_MENU.ExplorerMenuUI), typeof(ExplorerMenuUI)),
            (nameof(TYPE_MENU.ArrowController), typeof(ArrowController)),
            (nameof(TYPE_MENU.TowerTutorialMenu), typeof(TowerTutorial)),
            (nameof(TYPE_MENU.TowerMenu), typeof(TowerMenu)),
            (nameof(TYPE_MENU.SummonBossMenuUI), typeof(SummonBossMenuUI)),
            (nameof(TYPE_MENU.RingsMenuUI), typeof(RingsMenuUI)),
            (nameof(TYPE_MENU.MineMenuUI), typeof(MineMenuUI)),
            (nameof(TYPE_MENU.ItemInfoPopupUI), typeof(ItemInfoPopupUI)),
            (nameof(TYPE_MENU.IntroPopup), typeof(IntroPopup)),
            (nameof(TYPE_MENU.InboxMenuUI), typeof(InboxMenuUI)),
            (nameof(TYPE_MENU.BattleCharacterSelectionMenuUI), typeof(BattleCharacterSelectionMenu)),
            (nameof(TYPE_MENU.ActivityRewardMenuUI), typeof(ActivityRewardMenuUI)),
            (nameof(TYPE_MENU.TowerRankPopup), typeof(TowerRankPopup)),
            (nameof(TYPE_MENU.StatsPopup), typeof(StatsPopup)),
            (nameof(TYPE_MENU.SetDefenseMenu), typeof(SetDefenseMenu)),
            (nameof(TYPE_MENU.SalePopupB), typeof(SalesPopupB)),
            (nameof(TYPE_MENU.SalePopupA), typeof(SalesPopupA)),
            (nameof(TYPE_MENU.RulesPopup), typeof(RulesPopup)),
            (nameof(TYPE_MENU.RoomSelection), typeof(ChatRoomSelection)),
            (nameof(TYPE_MENU.RolesPopup), typeof(RolesPopup)),
            (nameof(TYPE_MENU.RateMenuUI), typeof(RateMenuUI)),
            (nameof(TYPE_MENU.QuestMenuUI), typeof(QuestMenuUI)),
            (nameof(TYPE_MENU.OptionsMenu), typeof(OptionsPopup)),
            (nameof(TYPE_MENU.InventoryMenuUI), typeof(InventoryMenuUI)),
            (nameof(TYPE_MENU.InfoArenaPopup), typeof(InfoArenaPopupUI)),
            (nameof(TYPE_MENU.ImproveRingPopupUI), typeof(ImproveRingPopupUI)),
            (nameof(TYPE_MENU.HighLightItemPopup), typeof(HighLightItemPopup)),
            (nameof(TYPE_MENU.GachaRewardPopup), typeof(GachaRewardPopup)),
            (nameof(TYPE_MENU.FriendsMenuUI), typeof(FriendsMenuUI)),
            (nameof(TYPE_MENU.ElementsPopup), typeof(ElementsPopup)),
            (nameof(TYPE_MENU.DailyStreakPopupUI), typeof(DailyStreakPopupUI)),
            (nameof(TYPE_MENU.BossChapterPopupUI), typeof(BossChapterPopupUI)),
            (nameof(TYPE_MENU.BuildingConstructionMenuUI), typeof(BuildingConstruictionMenuUI)),
            (nameof(TYPE_MENU.BuildingSelectionMenu), typeof(BuildingSelectionMenu)),
            (nameof(TYPE_MENU.InfiniteCharacterListMenu), typeof(InfiniteCharacterListMenu)),
            (nameof(TYPE_MENU.InfiniteChatMessageListMenu), typeof(InfiniteChatMessageListMenu)),
            (nameof(TYPE_MENU.NotificationPopupUI), typeof(NotificationPopupUI)),
            (nameof(TYPE_MENU.SelectTeam), typeof(SelectTeam)),
            (nameof(TYPE_MENU.BattleEditorMenu), typeof(BattleEditorMenu)),
            // designer menus that no TYPE_MENU value names: found by their objects' names
            ("LevelMenu", typeof(LevelMenu)),
            ("SkillsTestMenu", typeof(SkillsTestMenu)),
            ("ProjectilesTestMenu", typeof(ProjectilesTestMenu)),
        };

        /// <summary>Children a widget's list of widgets gets (enough for a team, a row of stars, the days of a week).</summary>
        public static readonly int ListElements = 7;

        /// <summary>The lists the code fills itself (it adds the copies of a prefab), and lists of a particular size.</summary>
        static readonly (string field, int count)[] Lists =
        {
            ("AllCharactersWidget.characterWidgets", 0), ("ChapterMenuUI.enemiesSlot", 0), ("ChapterMenuUI.rewardsItemsSlot", 0),
            ("ChapterMenuUI.rewardscharactersSlot", 0), ("ChapterMenuUI.levelMapList", 0), ("ExplorerMenuUI.explorerList", 0),
            ("InboxMenuUI.messageWidgets", 0), ("InventoryMenuUI.essencesWidgets", 0), ("InventoryMenuUI.memoriesWidgets", 0),
            ("InventoryMenuUI.resourcesWidgets", 0), ("RingsMenuUI.ringsWidgets", 0), ("SummonMenuUI.charactersWidgets", 0),
            ("ActivityRewardWidget.rewardSteps", 0), ("CreateLevels.levelsHolder", 0), ("SkillsAnimationTestController.characters", 0),
            ("TaskStartBattle.hideUIForAR", 0), ("AllStatsWidget.statWidgets", 12), ("InboxMenuUI.emptyChildrend", 0), ("AudioCollection.clips", 0),
            ("ShopMenuUI.shopSections", 0), ("ActivityRewardWidget.collectButtons", 1),
            ("QuestMenuUI.togles", 2), ("InventoryEssencesWidget.essences", 6), ("InventoryMemoriesWidget.memories", 3),
        };

        static MenuCanvas()
        {
            foreach (var (field, count) in Lists) Host.Build.ListElementsOf[field] = count;
        }

        /// <summary>
        /// Builds the canvas with every menu under it (awake with the scene, then hidden), linked to the scene's objects in Build.Shared and
        /// to the city object (GameMenuUI.city; an empty stand-in where the scene has no island).
        /// </summary>
        public static GameObject Build(GameObject city, RingsGameStaticModel data, Action<Dictionary<Type, Component>> setUp = null, bool battle = false)
        {
            // the camera the UI is drawn with (widgets look it up by name), and the UI's sounds (AudioCollection._instance)
            Host.Build.Object("UI Camera").AddComponent<Camera>().enabled = false;
            Host.Build.Wire(Host.Build.Object("AudioCollection").AddComponent<AudioCollection>());
            var canvas = Host.Build.UIObject("MenuCanvas", null);
            canvas.AddComponent<Canvas>();
            var menus = new Dictionary<Type, Component>();
            foreach (var (name, type) in Menus)
            {
                // the end screen injects the battle's BattleManager: it is in the battle scene's canvas only
                if (type == typeof(EndBattleMenu) && !battle) continue;
                var go = Host.Build.UIObject(name, canvas.transform);
                var element = go.AddComponent<UIElement>();
                element.elementName = name;
                var menu = go.AddComponent(type);
                if (menu is BaseMenuUI baseMenu) baseMenu.uiElement = element;
                menus[type] = menu;
                Host.Build.Share(menu);
            }

            SetUp((GameMenuUI)menus[typeof(GameMenuUI)], city);
            SetUp((MapMenuUI)menus[typeof(MapMenuUI)], data);
            SetUp((CharactersMenuUI)menus[typeof(CharactersMenuUI)]);
            SetUp((OptionsPopup)menus[typeof(OptionsPopup)]);
            SetUp((MultiPopupUI)menus[typeof(MultiPopupUI)]);
            SetUp((ArenaMenuUI)menus[typeof(ArenaMenuUI)]);
            SetUp((ShopMenuUI)menus[typeof(ShopMenuUI)], data);
            // the shop's resources bar, and the level-up's rewards (whatever resources the reward has)
            Get<ShopMenuUI>(menus).allResourcesWidget = Resources(Get<ShopMenuUI>(menus).transform, "allResourcesWidget",
                RESOURCE_TYPE.ENERGY, RESOURCE_TYPE.GOLD, RESOURCE_TYPE.GEMS, RESOURCE_TYPE.ARENA_TICKETS, RESOURCE_TYPE.TECH);
            var levelUp = Get<LevelUpPopupUI>(menus);
            levelUp.allResources = Host.Build.Child<AllResourcesWidget>(levelUp.transform, "allResources", ("ignoreNames", true));
            levelUp.allResourcesNextLevel = Host.Build.Child<AllResourcesWidget>(levelUp.transform, "allResourcesNextLevel", ("ignoreNames", true));
            SetUpPrefabs(menus);
            setUp?.Invoke(menus);
            Meta.SetUp(menus);
            MenuParts.SetUp(menus);
            BattleMenus.SetUp(menus);

            // the tower's 3D objects are in Tower_Rings only (elsewhere the prefab's links to them are empty); the main menu and
            // the tutorial popup (closed by a touch of itself) have no close button
            foreach (var menu in menus.Values)
                Host.Build.WireExcept(menu, menu is TowerMenu ? new[] { "createLevels", "dragHandler" } : menu is GameMenuUI || menu is TutorialPopupController ? new[] { "closeButton" } : new string[0]);
            SetUpNestedPrefabs(canvas);
            SetUpNamedChildren(menus);
            SetUpButtons(menus);
            foreach (var menu in menus.Values)
                Host.Build.Ensure<StartHidden>(menu.gameObject);
            return canvas;
        }

        static T Get<T>(Dictionary<Type, Component> menus) where T : Component
        {
            return menus.TryGetValue(typeof(T), out var menu) ? (T)menu : null;
        }

        // The main menu: its city, the two groups of buttons (named as their functions, for the player's touches), the
        // resources bar and the explorer's boat.
        static void SetUp(GameMenuUI menu, GameObject city)
        {
            menu.city = city;
            var t = menu.transform;
            menu.allButtonWithPosition = new List<GameMenuUI.ButtonPositions>
            {
                Buttons(t, ConfigUI.GAME_MENU_BUTTON_POSITIONS.BOTTOM_LEFT,
                    ConfigUI.GAME_MENU_BUTTON_FUNCIONS.FRIENDS, ConfigUI.GAME_MENU_BUTTON_FUNCIONS.INBOX, ConfigUI.GAME_MENU_BUTTON_FUNCIONS.CHAT),
                Buttons(t, ConfigUI.GAME_MENU_BUTTON_POSITIONS.BOTTOM_RIGHT,
                    ConfigUI.GAME_MENU_BUTTON_FUNCIONS.PLAY, ConfigUI.GAME_MENU_BUTTON_FUNCIONS.HEROES, ConfigUI.GAME_MENU_BUTTON_FUNCIONS.ARENA,
                    ConfigUI.GAME_MENU_BUTTON_FUNCIONS.INVENTORY, ConfigUI.GAME_MENU_BUTTON_FUNCIONS.MISSIONS, ConfigUI.GAME_MENU_BUTTON_FUNCIONS.SHOP),
            };
            menu.allResourcesWidget = Resources(t, "allResourcesWidget",
                RESOURCE_TYPE.ENERGY, RESOURCE_TYPE.GOLD, RESOURCE_TYPE.GEMS, RESOURCE_TYPE.ARENA_TICKETS, RESOURCE_TYPE.TECH);

            // the boat sails in the city; the menu shows it by its children's names
            var boat = Host.Build.Object("Boat", city.transform);
            var position = Host.Build.Object("BoatPosition", boat.transform);
            // (its arrival, which the explorer's first opening plays, is a blank clip)
            position.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { new AnimationClip { name = "BoatArrive" } } };
            Host.Build.Object("BoatShadow", position.transform);
            boat.SetActive(false);
            Host.Build.Set(menu, "boatPrefab", boat);
        }

        static GameMenuUI.ButtonPositions Buttons(Transform parent, ConfigUI.GAME_MENU_BUTTON_POSITIONS position, params ConfigUI.GAME_MENU_BUTTON_FUNCIONS[] functions)
        {
            var group = Host.Build.UIObject("Buttons_" + position, parent);
            Host.Build.UIElementOn(group);
            var widget = group.AddComponent<AllButtonsWidget>();
            widget.buttonWidgets = functions.Select(f => new AllButtonsWidget.ButtonWithFunction
            {
                button = Host.Build.Child<ButtonWidget>(group.transform, f.ToString(), new[] { typeof(Button) }),
                particleMore = Host.Build.Child<ParticleSystem>(group.transform, f + "_more"),
                function = f,
            }).ToList();
            Host.Build.Wire(widget);
            return new GameMenuUI.ButtonPositions { allButtons = widget, position = position };
        }

        /// <summary>A resources bar showing the given resources, one ResourceWidget each (named as the resource).</summary>
        public static AllResourcesWidget Resources(Transform parent, string name, params RESOURCE_TYPE[] resources)
        {
            var bar = Host.Build.UIObject(name, parent);
            Host.Build.UIElementOn(bar);
            var widget = bar.AddComponent<AllResourcesWidget>();
            widget.resourcesNames = resources.ToList();
            widget.resourceWidgets = resources.Select(r => Host.Build.UIElementOn(Host.Build.UIObject(r.ToString(), bar.transform)).gameObject)
                .Select(g => Host.Build.Wire(g.AddComponent<ResourceWidget>())).ToList();
            return Host.Build.Wire(widget);
        }

        // The hero filters, one per element.
        static void SetUp(CharactersMenuUI menu)
        {
            menu.filterButtons = new[] { ELEMENT_TYPE.NATURE, ELEMENT_TYPE.WATER, ELEMENT_TYPE.FIRE, ELEMENT_TYPE.LIGHT, ELEMENT_TYPE.DARKNESS }
                .Select(e => new CharactersMenuUI.FilterButton
                {
                    type = e,
                    button = Host.Build.Child<ActiveColorButtonWidget>(menu.transform, "Filter" + e, new[] { typeof(Button) }),
                }).ToList();
        }

        // The popup's three rows of buttons (resources: the cost and the result with accept and cancel; confirmation;
        // alert), which it shows one at a time; the buttons' labels are ButtonWidgets' labels.
        static void SetUp(MultiPopupUI popup)
        {
            var t = popup.transform;
            popup.buttonsResources = Host.Build.UIObject("buttonsResources", t);
            popup.resourceWidget = Host.Build.Child<ResourceWidget>(popup.buttonsResources.transform, "resourceWidget");
            popup.resourceWidgetResult = Host.Build.Child<ResourceWidget>(popup.buttonsResources.transform, "resourceWidgetResult");
            popup.acceptResourcesButton = LabelledButton(popup.buttonsResources.transform, "acceptResourcesButton");
            popup.cancelResourcesButton = LabelledButton(popup.buttonsResources.transform, "cancelResourcesButton");
            popup.buttonsConfirmation = Host.Build.UIObject("buttonsConfirmation", t);
            popup.acceptConfirmationButton = LabelledButton(popup.buttonsConfirmation.transform, "acceptConfirmationButton");
            popup.cancelConfirmationButton = LabelledButton(popup.buttonsConfirmation.transform, "cancelConfirmationButton");
            popup.buttonsAlert = Host.Build.UIObject("buttonsAlert", t);
            popup.acceptAlertButton = LabelledButton(popup.buttonsAlert.transform, "acceptAlertButton");
        }

        /// <summary>A Button with a ButtonWidget (its label) on the same object.</summary>
        static Button LabelledButton(Transform parent, string name)
        {
            return Host.Build.Child<ButtonWidget>(parent, name, new[] { typeof(Button) }).GetComponent<Button>();
        }

        // The arena's three pages (rivals, ranking, seasons), each in its scroll, which the menu shows one at a time: a
        // row for each of the MAX_RIVALS (10) rivals and ranked players.
        static void SetUp(ArenaMenuUI menu)
        {
            const int rows = 10;
            var rivals = Scroll(menu, "rivalsScroll");
            Host.Build.Set(menu, "playerEntries", Enumerable.Range(0, rows).Select(i => Host.Build.Child<PlayerArenaEntry>(rivals, "Rival" + i)).ToArray());
            var ranking = Scroll(menu, "rankingScroll");
            Host.Build.Set(menu, "rankingEntries", Enumerable.Range(0, rows).Select(i => Host.Build.Child<RankingEntry>(ranking, "Rank" + i)).ToArray());
            menu.seasonArea = Host.Build.Child<SeasonAreaWidget>(Scroll(menu, "seasonScroll"), "seasonArea");
            Host.Build.UIElementOn(menu.seasonArea.gameObject);
        }

        /// <summary>A scroll view of the menu (the field of that name), returning its content.</summary>
        static RectTransform Scroll(Component menu, string field)
        {
            var scroll = Host.Build.UIObject(field, menu.transform);
            var rect = scroll.AddComponent<ScrollRect>();
            rect.content = (RectTransform)Host.Build.UIObject("content", scroll.transform).transform;
            Host.Build.Set(menu, field, scroll);
            return rect.content;
        }

        // The shop's tabs, in the order of ShopMenuUI.TabBarItems (the code opens them by that index): the store's packs
        // (OFFERS), the gems merchant, the in-game packs (RESOURCES), the gold merchant's runes (RUNES), the prestige merchant.
        static void SetUp(ShopMenuUI menu, RingsGameStaticModel data)
        {
            var bar = Host.Build.UIObject("tabBar", menu.transform);
            var group = Host.Build.UIObject("tabGroup", bar.transform).AddComponent<TabGroup>();
            var tabs = new List<RingsTab>();
            foreach (ShopMenuUI.TabBarItems item in Enum.GetValues(typeof(ShopMenuUI.TabBarItems)))
            {
                var merchant = item == ShopMenuUI.TabBarItems.RUNES ? "GOLD" : item.ToString();
                var section = item == ShopMenuUI.TabBarItems.OFFERS ? ShopSectionWidgetData.SHOP_SECTION.INAPPS
                    : item == ShopMenuUI.TabBarItems.RESOURCES ? ShopSectionWidgetData.SHOP_SECTION.INGAMES : ShopSectionWidgetData.SHOP_SECTION.MERCHANTS;
                tabs.Add(Host.Build.Child<RingsTab>(group.transform, item + "Tab", new[] { typeof(Button) }, ("shopMenu", menu), ("section", section),
                    ("merchantID", section == ShopSectionWidgetData.SHOP_SECTION.MERCHANTS ? merchant : ""), ("bigSize", Vector3.one), ("smallSize", Vector3.one * 0.9f), ("transitionTime", 0.2f)));
            }
            Host.Build.Set(group, "tabs", tabs);
            menu.tabBar = Host.Build.Wire(Host.Build.Add<TabBar>(bar, ("tabGroup", group)));
        }

        // The sound and music switches: each toggle with the controller that keeps its PlayerPrefs key (read at boot by TaskEnterGame).
        static void SetUp(OptionsPopup menu)
        {
            foreach (var (toggleField, controllerField, key) in new[] { ("soundToggle", "sound", "muteSound"), ("musicToggle", "music", "muteMusic") })
            {
                var go = Host.Build.UIObject(toggleField, menu.transform);
                var toggle = go.AddComponent<Toggle>();
                toggle.isOn = true;  // as the controller starts without a saved value
                Host.Build.Set(menu, toggleField, toggle);
                Host.Build.Set(menu, controllerField, Host.Build.Add<OptionsButtonController>(go, ("key", key)));
            }
        }

        // The map: a card per chapter of the game data (and one more, "more levels soon"), per temple and per boss zone.
        static void SetUp(MapMenuUI menu, RingsGameStaticModel data)
        {
            var keys = data != null ? data.GetZoneModelKeys() : new List<string>();
            var t = menu.transform;
            Host.Build.Set(menu, "campaingCards", Enumerable.Range(0, keys.Count(k => k.Contains("CHAPTER")) + 1)
                .Select(i => Host.Build.Child<CampaingCardWidget>(t, "Chapter" + (i + 1), new[] { typeof(Button) })).ToList());
            Host.Build.Set(menu, "templesCards", Enumerable.Range(0, Math.Max(1, keys.Count(k => k.Contains("TEMPLE"))))
                .Select(i => Host.Build.Child<TempleCardWidget>(t, "Temple" + (i + 1))).ToList());
            Host.Build.Set(menu, "bossesCards", Enumerable.Range(0, keys.Count(k => k.Contains("BOSS")))
                .Select(i => Host.Build.Child<CampaingCardWidget>(t, "Boss" + (i + 1), new[] { typeof(Button) })).ToList());
        }

        // The prefabs the menus instantiate (field: the component the code then takes from the copy).
        static void SetUpPrefabs(Dictionary<Type, Component> menus)
        {
            var characterInfo = Host.Build.Prefab<CharacterInfoWidget>("CharacterInfoWidget", w =>
            {
                Host.Build.Ensure<Button>(w.gameObject);
                w.gameObject.AddComponent<ObservableLongPointerDownTrigger>();
            });
            var characterWidget = Host.Build.Prefab<CharacterWidget>("CharacterWidget", w => Host.Build.Ensure<Button>(w.gameObject));
            var offerSmall = Host.Build.Prefab<OfferWidget>("OfferWidgetSmall");
            var offerBig = Host.Build.Prefab<OfferWidget>("OfferWidgetBig");
            var ringIcon = Host.Build.Prefab<RingsRingIconGachaView>("RingIconGachaView");

            Host.Build.Set(Get<LevelMenu>(menus), "AreaWidgetPrefab", Host.Build.Prefab<AreaWidget>("AreaWidget").gameObject);
            Get<InfiniteChatMessageListMenu>(menus).cellViewPrefab = Host.Build.Prefab<MessageChatWidget>("MessageChatWidget");
            Get<InfiniteCharacterListMenu>(menus).cellViewPrefab = Host.Build.Prefab<CharacterLineWidget>("CharacterLineWidget",
                w => w.characterWidgetPrefab = characterWidget.gameObject);
            Get<BuildingSelectionMenu>(menus).buildingCardWidget = Host.Build.Prefab<BuildingCardWidget>("BuildingCardWidget").gameObject;
            if (Get<EndBattleMenu>(menus) != null)
            {
                Host.Build.Set(Get<EndBattleMenu>(menus), "gachaViewPrefab", Host.Build.Prefab<RingsIconGachaView>("IconGachaView"));
                Host.Build.Set(Get<EndBattleMenu>(menus), "gachaRingViewPrefab", ringIcon);
            }
            Host.Build.Set(Get<FriendsMenuUI>(menus), "friendPrefab", Host.Build.Prefab<FriendWidget>("FriendWidget", w => Host.Build.UIElementOn(w.gameObject)));
            Host.Build.Set(Get<FriendsMenuUI>(menus), "suggestedFriendPrefab", Host.Build.Prefab<FriendWidget>("SuggestedFriendWidget", w =>
            {
                Host.Build.UIElementOn(w.gameObject);
                // its invite button sends the suggested player a friend request
                UnityEditor.Events.UnityEventTools.AddPersistentListener(Host.Build.UIObject("inviteButton", w.transform).AddComponent<Button>().onClick, w.OnInviteClicked);
            }));
            Host.Build.Set(Get<SalesPopupB>(menus), "smallItemPrefab", offerSmall.gameObject);
            Host.Build.Set(Get<SalesPopupA>(menus), "smallItemPrefab", offerSmall.gameObject);
            Host.Build.Set(Get<SalesPopupA>(menus), "bigItemPrefab", offerBig.gameObject);
            Host.Build.Set(Get<GachaRewardPopup>(menus), "smallItemPrefab", offerSmall.gameObject);
            Host.Build.Set(Get<GachaRewardPopup>(menus), "bigItemPrefab", offerBig.gameObject);
            Host.Build.Set(Get<GachaRewardPopup>(menus), "gachaRingViewPrefab", ringIcon.gameObject);
            Host.Build.Set(Get<ActivityRewardMenuUI>(menus), "smallItemPrefab", offerSmall.gameObject);
            Host.Build.Set(Get<ActivityRewardMenuUI>(menus), "bigItemPrefab", offerBig.gameObject);
            Host.Build.Set(Get<SetDefenseMenu>(menus), "characterInfoWidgetPrefab", characterInfo.gameObject);
            Host.Build.Set(Get<SummonMenuUI>(menus), "characterPrefab", characterInfo);
            Host.Build.Set(Get<BattleCharacterSelectionMenu>(menus), "characterWidget", characterInfo.gameObject);
            Host.Build.Set(Get<BattleCharacterSelectionMenu>(menus), "FX_AppearParticles", Host.Build.Prefab<ParticleSystem>("FX_AppearParticles"));
            Host.Build.Set(Get<RingsMenuUI>(menus), "ringCompleteWidget", Host.Build.Prefab<RingCompleteWidget>("RingCompleteWidget"));
            Host.Build.Set(Get<InboxMenuUI>(menus), "messagePrefab", Host.Build.Prefab<InboxItemWidget>("InboxItemWidget"));
            Host.Build.Set(Get<ChapterMenuUI>(menus), "mapPrefab", Host.Build.Prefab<LevelMapWidget>("LevelMapWidget").gameObject);
            Host.Build.Set(Get<ChapterMenuUI>(menus), "enemySlotWidget", SlotPrefab("EnemySlotWidget"));
            Host.Build.Set(Get<ChapterMenuUI>(menus), "characterRewardWidget", SlotPrefab("CharacterRewardWidget"));
            Host.Build.Set(Get<ChapterMenuUI>(menus), "itemRewardWidget", Host.Build.Prefab<ButtonWidget>("ItemRewardWidget", w =>
            {
                Host.Build.Ensure<Button>(w.gameObject);
                var item = Host.Build.UIObject("RewardItemWidget", w.transform);
                Host.Build.UIObject("ItemIconRarity", item.transform);
                Host.Build.UIObject("Frame", item.transform).AddComponent<Image>();
            }));
            Host.Build.Set(Get<QuestMenuUI>(menus), "missionWidgetPrefab", Host.Build.Prefab<MissionWidget>("MissionWidget", w => Host.Build.UIElementOn(w.gameObject)));
            Get<ProjectilesTestMenu>(menus).cellViewPrefab = Host.Build.Prefab<ProjectileTestWidget>("ProjectileTestWidget");
            Get<SkillsTestMenu>(menus).cellViewPrefab = Host.Build.Prefab<ProjectileTestWidget>("SkillTestWidget");
            Host.Build.Set(Get<ChatRoomSelection>(menus), "CharRoomWidgetPrefab", Host.Build.Prefab<ChatRoomWidget>("ChatRoomWidget",
                w => Host.Build.UIObject("ChannelName", w.transform).AddComponent<TMPro.TextMeshProUGUI>()).gameObject);
            Host.Build.Set(Get<ChatWidget>(menus), "miniMessageChatPrefab", Host.Build.Prefab<MiniMessageChat>("MiniMessageChat").gameObject);
        }

        // Children the code finds by name.
        static void SetUpNamedChildren(Dictionary<Type, Component> menus)
        {
            var chapter = Get<ChapterMenuUI>(menus);
            // the first page of level buttons is in the scene; the menu adds a copy of the prefab for each further page
            var grid = chapter.transform.Find("scrollGrid");
            grid.gameObject.AddComponent<GridLayoutGroup>();
            chapter.levelMapList.Add(Host.Build.Child<LevelMapWidget>(grid, "LevelMap0"));
            var progress = Host.Build.UIObject("CurrentProgressImage", chapter.transform.Find("progressNormal"));
            progress.AddComponent<Image>();
            Host.Build.UIObject("CurrentProgressValueText", progress.transform).AddComponent<TMPro.TextMeshProUGUI>();
        }

        // The buttons whose handlers the scene sets (the code adds no listener to them): named as in the game's
        // handlers, on the object of the menu's field where it has one.
        static void SetUpButtons(Dictionary<Type, Component> menus)
        {
            var game = Get<GameMenuUI>(menus);
            OnClick(game, "SettingsButton", game.OpenSettingsMenu);
            OnClick(game, "TowerButton", game.GoTower);
            OnClick(game, "ActivityButton", game.GoActivity);
            OnClick(game, "questButton", game.GoMissions);
            OnClick(game, "inBoxButton", game.GoInbox);
            OnClick(game, "kongregateZone", game.OnKongregateMenu);
            OnClick(game, "GPlayButton", game.OpenGPlayBadges);

            var chapter = Get<ChapterMenuUI>(menus);
            foreach (var (name, difficulty) in new[] { ("easyButton", RingsGameStaticModel.DIFFICULT_TYPE.EASY),
                ("normalButton", RingsGameStaticModel.DIFFICULT_TYPE.MEDIUM), ("hardButton", RingsGameStaticModel.DIFFICULT_TYPE.HARD) })
            {
                var widget = chapter.transform.Find(name).GetComponent<DifficultyButtonWidget>();
                Host.Build.Set(widget, "difficulty", difficulty);
                OnClick(chapter, name, widget.OnButtonClick);
            }

            var selection = Get<BattleCharacterSelectionMenu>(menus);
            OnClick(selection, "fightButton", selection.OnFightNormal);
            OnClick(selection, "fightARButton", selection.OnFightAR);
            for (int i = 0; i < 4; i++)
            {
                int index = i;
                OnClick(selection, "RemoveCharacter" + i, () => selection.RemoveCharacterByIndex(index));
            }

            var end = Get<EndBattleMenu>(menus);
            if (end != null) OnClick(end, "quitButton", end.OnQuitButtonClick);

            var tower = Get<TowerMenu>(menus);
            OnClick(tower, "BackButton", tower.GoMainMenu);
            OnClick(tower, "FightButton", () => tower.OnGoFight());
            OnClick(tower, "RulesButton", tower.OpenRulesPopup);
            OnClick(tower, "RankButton", tower.OpenRankPopup);
            var rank = Get<TowerRankPopup>(menus);
            OnClick(rank, "CurrentRankingButton", rank.OnRefreshCurrentRanking);
            OnClick(rank, "LastRankingButton", rank.OnRefreshLastRanking);

            var arena = Get<ArenaMenuUI>(menus);
            OnToggle(arena, "RivalsTab", arena.ShowRivals);
            OnToggle(arena, "RankingTab", arena.ShowRanking);
            OnToggle(arena, "DefenseTab", arena.OpenSetDefenseMenu);
            OnClick(arena, "SeasonsButton", arena.ShowSeasonList);
            OnClick(arena, "NewRivalsButton", arena.LoadNewRivals);

            var explorer = Get<ExplorerMenuUI>(menus);
            OnClick(explorer, "searchWidget", explorer.OnSearchButtonClick);
            OnClick(explorer, "WatchVideoButton", explorer.OnWatchVideoClick);
            OnClick(explorer, "InfoButton", explorer.OnInfoButtonClick);

            var friends = Get<FriendsMenuUI>(menus);
            OnClick(friends, "InviteTab", friends.OnInviteTabClicked);
            OnClick(friends, "ManageTab", friends.OnManageTabClicked);
            OnClick(friends, "deleteButton", friends.DeleteFriends);
            OnClick(friends, "confirmDeleteButton", friends.ConfirmDeleteFriends);
            OnClick(friends, "cancelDeleteButton", friends.CancelDeleteFriends);

            var inbox = Get<InboxMenuUI>(menus);
            OnClick(inbox, "claimButton", inbox.ClaimMessage);
            OnClick(inbox, "acceptButton", inbox.AcceptMessage);
            OnClick(inbox, "declineButton", inbox.DeclineMessage);

            var inventory = Get<InventoryMenuUI>(menus);
            for (int i = 0; i < 3; i++)
            {
                int index = i;
                OnClick(inventory, "Tab" + i, () => inventory.OnTabClick(index));
            }

            var login = Get<LoginPopupUI>(menus);
            OnClick(login, "AcceptButton", login.OnAcceptButton);
            var mine = Get<MineMenuUI>(menus);
            OnClick(mine, "improveButton", mine.ImproveBuilding);

            var hero = Get<OneCharMenuUI>(menus);
            OnClick(hero, "ElementButton", hero.OnElementClicked);
            OnClick(hero, "RolButton", hero.OnRolClicked);
            for (int i = 0; i < 3; i++)
            {
                int index = i;
                OnClick(hero, "RingSlot" + i, () => hero.OnRingSlotClicked(index));
            }

            var options = Get<OptionsPopup>(menus);
            OnClick(options, "socialButton", options.ClickSocialButton);
            OnClick(options, "MailButton", options.OpenMail);

            var quests = Get<QuestMenuUI>(menus);
            OnClick(quests, "DailyQuestsTab", quests.ClickDailyQuests);
            OnClick(quests, "QuestsTab", quests.ClickDefaultQuests);

            var rate = Get<RateMenuUI>(menus);
            OnClick(rate, "NoButton", rate.OnNoButtonClick);
            OnClick(rate, "EmailButton", rate.OnEmailButtonClick);
            OnClick(rate, "YesButton", rate.OnYesButtonClick);

            var rings = Get<RingsMenuUI>(menus);
            OnClick(rings, "equiButton", rings.OnEquipButtonClicked);
            OnClick(rings, "RemoveButton", rings.OnRemoveButtonClicked);
            OnClick(rings, "sellButton", rings.OnSellButtonClicked);
            OnClick(rings, "confirmSellButton", rings.OnSellOKClicked);
            OnClick(rings, "cancelSellButton", rings.OnCancelSellClicked);
            OnClick(rings, "ImproveButton", rings.OnImproveButtonClicked);
            foreach (var tab in rings.GetComponentsInChildren<RectTransform>(true).Where(r => r.parent == rings.transform && System.Text.RegularExpressions.Regex.IsMatch(r.name, "^tabs[0-9]+$")).ToList())
            {
                int index = int.Parse(tab.name.Substring(4));
                var image = Host.Build.UIObject("TabImage", tab);
                image.AddComponent<Image>();
                Host.Build.UIObject("RingsNameText", image.transform).AddComponent<TMPro.TextMeshProUGUI>();
                OnClick(rings, tab.name, () => rings.OnTabClick(index));
            }

            var summon = Get<SummonMenuUI>(menus);
            OnClick(summon, "OfferButton", summon.OpenOffer);
            OnClick(summon, "ShopButton", () => summon.OpenShop());

            DesignerTools.EditorControls(Get<BattleEditorMenu>(menus), OnClick);
        }

        /// <summary>The Button on the menu's child of that name (made when the menu has none), with the handler as its listener.</summary>
        static void OnClick(Component menu, string name, UnityEngine.Events.UnityAction handler)
        {
            var t = menu.transform.Find(name) ?? Host.Build.UIObject(name, menu.transform).transform;
            var button = t.GetComponent<Button>() ?? t.gameObject.AddComponent<Button>();
            button.onClick.AddListener(handler);
        }

        static void OnToggle(Component menu, string name, UnityEngine.Events.UnityAction<bool> handler)
        {
            var t = menu.transform.Find(name) ?? Host.Build.UIObject(name, menu.transform).transform;
            var toggle = t.GetComponent<Toggle>() ?? t.gameObject.AddComponent<Toggle>();
            toggle.onValueChanged.AddListener(handler);
        }

        // Prefab fields of the widgets that wiring created inside the menus, and their long-press triggers.
        static void SetUpNestedPrefabs(GameObject canvas)
        {
            foreach (var widget in canvas.GetComponentsInChildren<CharacterInfoWidget>(true))
            {
                var button = (Button)typeof(CharacterInfoWidget).GetField("button", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(widget);
                if (button != null && button.GetComponent<ObservableLongPointerDownTrigger>() == null)
                    button.gameObject.AddComponent<ObservableLongPointerDownTrigger>();
            }
            GameObject characterWidget = null;
            foreach (var widget in canvas.GetComponentsInChildren<AllCharactersWidget>(true))
                widget.characterWidgetPrefab = characterWidget ?? (characterWidget =
                    Host.Build.Prefab<CharacterWidget>("CharacterWidget", w => Host.Build.Ensure<Button>(w.gameObject)).gameObject);
        }

        static ButtonWidget SlotPrefab(string name)
        {
            return Host.Build.Prefab<ButtonWidget>(name, w => Host.Build.Ensure<Button>(w.gameObject));
        }
    }
}
