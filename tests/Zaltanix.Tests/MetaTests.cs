using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using zaltanix;
using zaltanix.buildings;
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.gachas;
using zaltanix.inapp;
using zaltanix.taskmanager;
using zaltanix.video;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Base.Model.Quests.Events;
using Zaltanix.Core.Game.Base.Systems;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Kernel;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.Battle;
using Zaltanix.Rings.Buildings;
using Zaltanix.Rings.Calls.Battle;
using Zaltanix.Rings.Calls.Explorer;
using Zaltanix.Rings.Calls.Merchant;
using Zaltanix.Rings.Characters;
using Zaltanix.Rings.Items;
using Zaltanix.Rings.RingItemSystems;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Rings.Systems.ExplorerSystem;
using Zaltanix.Rings.UI;
using zaltanix.localpushnotification;
using Zenject;

namespace Zaltanix.Tests
{
    // The meta systems (island, summons, heroes, items and rings, shop, merchant, explorer, quests, inbox and friends)
    // through the game's own systems against the game server's stand-in, from the new player's data.
    public class MetaTests : EngineTest
    {
        DiContainer C { get { return ProjectContext.Instance.Container; } }
        UserController User { get { return C.Resolve<UserController>(); } }
        Inventory Inventory(string id) { return C.Resolve<IWarehouse<Inventory>>().Find(id); }

        readonly List<int> syncErrors = new List<int>();

        void BootGame()
        {
            Boot(() => Log.Contains("Kernel: scene Game_Rings ready"));
            C.Resolve<IMessageBusGlobalSubscriber>().Subscribe<SyncErrorEvent>(e => syncErrors.Add(((SyncErrorEvent)e).ErrorCode));
        }

        // A boot task of the game, run as its scene would.
        void RunTask<T>() where T : Task
        {
            var task = new GameObject(typeof(T).Name).AddComponent<T>();
            C.Inject(task);
            bool done = false;
            task.Run(() => done = true);
            RunUntil(() => done);
        }

        void Open(TYPE_MENU menu)
        {
            MenuProvider.GoNextMenu(MenuProvider.GetMenu<BaseMenuUI>(menu));
            RunUntil(() => MenuProvider.GetMenu<BaseMenuUI>(menu).uiElement.isVisible);
        }

        // A level of the first chapter won with the battle's own calls, the kills of each wave sent.
        void WinLevel(int level)
        {
            var kills = new List<string> { "ENEMY_SLIME", "ENEMY_SLIME", "ENEMY_MINIBAT", "ENEMY_SLIME", "ENEMY_MINIBAT" };
            if (level == 3) kills.AddRange(new[] { "ENEMY_GOLEM", "ENEMY_MINIBAT" });
            var config = new BattleConfig { levelName = "CHAPTER1_EASY_" + level, realCharacters = new List<string> { "HERO_FIRE_WARRIOR", "HERO_WATER_MAGE" } };
            var killed = kills.Select((enemy, i) => new DynamicCharacterPreBattleInfo(enemy + i, enemy, 5, 0, 0)).ToDictionary(k => k.id);
            var calls = C.Resolve<BattleCallsSystem>();
            bool started = false, ended = false;
            calls.StartBattle(config, () => started = true, null);
            RunUntil(() => started);
            calls.EndBattle(config, killed, config.levelName, ConfigGameplay.BATTLE_RESULT.VICTORY, (r, i, p) => ended = true, null);
            RunUntil(() => ended);
        }

        [Fact]
        public void IslandBuildingIsConstructedAndMovedAndTheMineUpgradedUntilItsCostIsMissing()
        {
            BootGame();
            var buildings = C.Resolve<RingsBuildingSystem>();
            string created = null;
            buildings.Create("INVOCATION", 14, id => created = id);
            RunUntil(() => created != null);
            Assert.True(Player.HasBuilding("INVOCATION"));
            // moved to another slot (the code's only mover, the placeholder's move button, is never set up)
            string moved = null;
            buildings.Move(created, 15, id => moved = id);
            RunUntil(() => moved != null);
            Assert.Equal(15, Player.GetBuilding(created).position);

            int tech = User.GetResourceAmount("tech");
            bool upgraded = false;
            Assert.Equal(0, buildings.Build("b_gold_mine", 0, true, () => upgraded = true));
            RunUntil(() => upgraded);
            Assert.Equal(tech - 800, User.GetResourceAmount("tech"));
            Assert.Equal(1, Player.GetBuilding("b_gold_mine").level);
            // the next level costs 2500 tech: refused before asking the server
            Assert.NotEqual(0, buildings.Build("b_gold_mine", 1));
            Assert.Equal(1, Player.GetBuilding("b_gold_mine").level);
            Assert.Empty(syncErrors);
        }

        [Fact]
        public void SummonSpendsTheSpinsRunesAndGivesAHeroOrItsFragmentsAndTheDailyQuestIsClaimed()
        {
            BootGame();
            int runes = User.GetResourceAmount("premium_runes"), gems = User.GetResourceAmount("gems");
            var spin = C.Resolve<CallFactory>().Create<CallSpinLaunch>();
            spin.spin = "PREMIUM_RUNE";
            bool spun = false;
            spin.Call(call => spun = true);
            RunUntil(() => spun);
            Assert.Equal(runes - 1, User.GetResourceAmount("premium_runes"));
            var prize = Assert.Single(spin.prizes);
            string hero = prize.json.Replace("fragment_", "");
            Assert.Contains(hero, new[] { "HERO_LIGHT_KNIGHT", "HERO_DARK_ROGUE", "HERO_WATER_MAGE" });
            Assert.True(prize.Type == GachaType.CHARACTER ? C.Resolve<IWarehouse<RingsCharacterModel>>().Find(hero) != null
                : Inventory("FRAGMENTS").GetitemByTemplate(prize.json).Quantity > 0);

            // the summon completed the daily quest: its claim gives the reward and the quest leaves the group
            var group = C.Resolve<IWarehouse<QuestGroup>>().Find("DAILY_QUESTS");
            var quest = C.Resolve<IWarehouse<Quest>>().Find("q_summon");
            Assert.True(quest.IsCompleted);
            bool claimed = false;
            C.Resolve<QuestsSystem>().Claim(group, quest, call => claimed = true, call => { });
            RunUntil(() => claimed);
            Assert.Equal(gems + 20, User.GetResourceAmount("gems"));
            Assert.DoesNotContain("q_summon", Player.questGroups["DAILY_QUESTS"].quests);

            // the basic rune's three runes spent, a fourth spin is refused with the server's code
            var refused = new List<int>();
            for (int i = 0; i < 4; i++)
            {
                var basic = C.Resolve<CallFactory>().Create<CallSpinLaunch>();
                basic.spin = "BASIC_RUNE";
                bool answered = false;
                basic.Call(call => answered = true, call => { refused.Add(call.errorCode); answered = true; });
                RunUntil(() => answered);
            }
            Assert.Equal(new[] { ErrorCodes.NotEnoughResources }, refused);
        }

        [Fact]
        public void HeroEvolvesAtItsLastLevelWithItsFragmentsAndAnotherIsRecruitedFromFragments()
        {
            BootGame();
            var characters = C.Resolve<CharacterSystem>();
            Assert.Equal(ErrorCodes.ItemsNoQuantity, characters.CanEvolveCharacter("HERO_FIRE_WARRIOR"));

            int gold = User.GetResourceAmount("gold");
            bool? evolved = null;
            Assert.Equal(ErrorCodes.CharacterNone, characters.Evolve("HERO_LIGHT_KNIGHT", ok => evolved = ok));
            RunUntil(() => evolved != null);
            Assert.True(evolved);
            var knight = C.Resolve<IWarehouse<RingsCharacterModel>>().Find("HERO_LIGHT_KNIGHT");
            Assert.Equal("HERO_LIGHT_KNIGHT_4", knight.TemplateId);
            Assert.Equal(gold - 4000, User.GetResourceAmount("gold"));
            Assert.Equal(-4000, global::KongregateAPI.GetAPI().Analytics.Events.Last(e => e.Name == "economy_transactions").Fields["soft_currency_change"]);
            Assert.Equal(0, Inventory("FRAGMENTS").GetitemByTemplate("fragment_HERO_LIGHT_KNIGHT").Quantity);

            bool? recruited = null;
            Assert.Equal(ErrorCodes.CharacterNone, characters.Invoke("HERO_DARK_ROGUE", ok => recruited = ok));
            RunUntil(() => recruited != null);
            Assert.True(recruited);
            Assert.NotNull(C.Resolve<IWarehouse<RingsCharacterModel>>().Find("HERO_DARK_ROGUE"));
            Assert.Equal(ErrorCodes.ItemsNoQuantity, characters.CanInvoke("HERO_DARK_ROGUE"));
            Assert.Empty(syncErrors);
        }

        [Fact]
        public void EssencesAreCraftedOnceAndTenTimesAndASlotItemIsImprovedWithThem()
        {
            BootGame();
            var items = C.Resolve<RingsItemSystem>();
            var crafting = Inventory("CRAFTING");
            int energy = User.GetResourceAmount("energy");
            int crafts = 0;
            Assert.Equal(ErrorCodes.ItemsNone, items.CraftItem("IRON_ESSENCE_RARE", crafting, ok => crafts++));
            RunUntil(() => crafts == 1);
            Assert.Equal(ErrorCodes.ItemsNone, items.CraftItem("IRON_ESSENCE_RARE", crafting, ok => crafts++, 10));
            RunUntil(() => crafts == 2);
            // each craft takes its materials and energy: three normal essences and two energy for each rare one
            Assert.Equal(11, crafting.GetitemByTemplate("IRON_ESSENCE_RARE").Quantity);
            Assert.Equal(7, crafting.GetitemByTemplate("IRON_ESSENCE_NORMAL").Quantity);
            Assert.Equal(energy - 22, User.GetResourceAmount("energy"));
            // the inventory's rows of essences (copies of its first row) show each essence's own amount
            Open(TYPE_MENU.InventoryMenuUI);
            Press("Tab1");
            var iron = MenuProvider.GetMenu<InventoryMenuUI>(TYPE_MENU.InventoryMenuUI).GetComponentsInChildren<InventoryEssencesWidget>()
                .Select(row => row.GetComponentsInChildren<TMPro.TMP_Text>().Select(text => text.text).ToList()).Single(texts => texts.Contains("Iron essence"));
            Assert.Contains("11", iron);
            // an essence without materials cannot be crafted
            Assert.Equal(ErrorCodes.ItemsInvalidOperation, items.CraftItem("IRON_ESSENCE_NORMAL", crafting));

            bool improved = false;
            Assert.Equal(ErrorCodes.ItemsNone, items.ImproveItemWithKongregate("it_HERO_FIRE_WARRIOR_slot0", crafting, ok => improved = ok));
            RunUntil(() => improved);
            Assert.Equal(1, C.Resolve<IWarehouse<Item>>().Find("it_HERO_FIRE_WARRIOR_slot0").Level);
            Assert.Equal(4, crafting.GetitemByTemplate("IRON_ESSENCE_NORMAL").Quantity);
            Assert.Empty(syncErrors);
        }

        [Fact]
        public void EssenceIsNotCraftedIntoAFullInventoryAndTakesNeitherEnergyNorMaterials()
        {
            BootGame();
            var crafting = Inventory("CRAFTING");
            // every free slot of the crafting inventory taken
            for (int i = crafting.GetItems().Count; i < crafting.Size; i++)
                crafting.Data.slots.Add(new InventoryDynamicModel.Slot { position = i, item = "it_held_" + i });
            int energy = User.GetResourceAmount("energy");
            Assert.Equal(ErrorCodes.ItemsInvalidOperation, C.Resolve<RingsItemSystem>().CraftItem("IRON_ESSENCE_RARE", crafting));
            Assert.Equal(energy, User.GetResourceAmount("energy"));
            Assert.Equal(40, crafting.GetitemByTemplate("IRON_ESSENCE_NORMAL").Quantity);
        }

        [Fact]
        public void RingIsEquippedOnTheHeroAndImprovedForGold()
        {
            BootGame();
            Assert.Equal(ErrorCodes.ItemsNone, C.Resolve<ItemSystem>().Move("RINGS", 0, "HERO_LIGHT_KNIGHT_RINGS", 0));
            Assert.Equal("it_ring_atk", Inventory("HERO_LIGHT_KNIGHT_RINGS").GetItemBySlotPosition(0).Id);
            Assert.Empty(Inventory("RINGS").GetItems());

            int gold = User.GetResourceAmount("gold");
            bool? answered = null;
            C.Resolve<RingItemSystem>().ImproveRing("it_ring_atk", null, ok => answered = ok);
            RunUntil(() => answered != null);
            Assert.Equal(gold - 500, User.GetResourceAmount("gold"));
            Assert.Equal(answered == true ? 1 : 0, C.Resolve<IWarehouse<ItemRing>>().Find("it_ring_atk").Level);
            Assert.Empty(syncErrors);
        }

        [Fact]
        public void RingMovedOntoItsOwnSlotStaysThereOnce()
        {
            BootGame();
            Assert.Equal(ErrorCodes.ItemsNone, C.Resolve<ItemSystem>().Move("RINGS", 0, "RINGS", 0));
            Assert.Equal(new[] { "it_ring_atk" }, Inventory("RINGS").GetItems().Select(item => item.Id));
            bool? answered = null;
            C.Resolve<RingItemSystem>().ImproveRing("it_ring_atk", null, ok => answered = ok);
            RunUntil(() => answered != null);
            Assert.Empty(syncErrors);
        }

        [Fact]
        public void StorePurchaseEndsUnpaidWhileGemsBuyInGamePacksAndMerchantItems()
        {
            BootGame();
            RunTask<TaskInitInApps>();
            var data = (RingsGameStaticModel)C.Resolve<IGameStaticModel>();
            PURCHASE_RESULT? store = null;
            C.Resolve<IInAppSystem>().Purchase(data.GetInApp("GEMS_SMALL"), "test", result => store = result);
            RunUntil(() => store != null);
            Assert.Equal(PURCHASE_RESULT.ERROR, store);
            Assert.Contains("#InApp# No store on this device: the purchase ends ERROR", Log);

            int gems = User.GetResourceAmount("gems"), gold = User.GetResourceAmount("gold");
            PURCHASE_RESULT? inGame = null;
            C.Resolve<IInGameSystem>().Purchase(data.GetInGame("GOLD_FOR_GEMS"), "test", result => inGame = result);
            RunUntil(() => inGame != null);
            Assert.Equal(PURCHASE_RESULT.SUCCESS, inGame);
            Assert.Equal(gems - 50, User.GetResourceAmount("gems"));
            Assert.Equal(gold + 5000, User.GetResourceAmount("gold"));

            var buy = C.Resolve<CallFactory>().Create<CallRingsMerchantBuy>();
            buy.MerchantId = "GOLD";
            buy.ItemId = "IRON_ESSENCES";
            bool bought = false;
            buy.Call(call => bought = true);
            RunUntil(() => bought);
            Assert.Equal(gold + 4000, User.GetResourceAmount("gold"));
            Assert.Equal(45, Inventory("CRAFTING").GetitemByTemplate("IRON_ESSENCE_NORMAL").Quantity);
            Assert.Contains("IRON_ESSENCES", Player.merchant_shops["GOLD"].purchased_items);
            // an item once a refresh: bought again, it is refused
            var again = C.Resolve<CallFactory>().Create<CallRingsMerchantBuy>();
            again.MerchantId = "GOLD";
            again.ItemId = "IRON_ESSENCES";
            int refused = 0;
            again.Call(call => { }, call => refused = call.errorCode);
            RunUntil(() => refused != 0);
            Assert.Equal(ErrorCodes.InvalidRequest, refused);
        }

        [Fact]
        public void ExplorerIsSentForGoldAndAWatchedVideoBringsItsLoot()
        {
            BootGame();
            Host.Meta.VideoAds(C.Resolve<VideoAdSystem>());
            RunTask<TaskInitVideoAds>();
            var explorer = C.Resolve<ExplorerSystem>();
            int gold = User.GetResourceAmount("gold");
            bool sent = false;
            explorer.SendExplorer(() => sent = true, error => { });
            RunUntil(() => sent);
            Assert.Equal(gold - 100, User.GetResourceAmount("gold"));
            Assert.True(Player.Explorer.SendToExploreEndTime > 0);

            int tech = User.GetResourceAmount("tech");
            bool found = false;
            C.Resolve<VideoAdSystem>().ShowVideo("EXPLORER", watched => { if (watched) explorer.WatchVideo(() => found = true, error => { }); });
            RunUntil(() => found);
            Assert.InRange(User.GetResourceAmount("tech") - tech, 100, 300);
            Assert.Equal(1, Player.Explorer.WatchedVideos);

            // the video ended the exploration: the explorer is sent again
            bool again = false;
            explorer.SendExplorer(() => again = true, error => { });
            RunUntil(() => again);
        }

        [Fact]
        public void AVideoPlayedByTheNextProviderIsReportedOnlyOnceItEnds()
        {
            BootGame();
            var videoAds = C.Resolve<VideoAdSystem>();
            RunUntil(videoAds.IsVideoAvailable);
            // a second provider comes first in the order, with no video loaded yet
            var unloaded = videoAds.gameObject.AddComponent<IronSourceVideoAdProvider>();
            videoAds.adProviders = new VideoAdProvider[] { unloaded, videoAds.adProviders[0] };
            videoAds.Initialize();
            var results = new List<bool>();
            videoAds.ShowVideo("EXPLORER", results.Add);
            RunUntil(() => results.Contains(true));
            Assert.Equal(new[] { true }, results);
        }

        [Fact]
        public void AVideoAskedForBeforeTheNextIsLoadedReportsFalseAndTheOneAfterPlays()
        {
            BootGame();
            var videoAds = C.Resolve<VideoAdSystem>();
            RunUntil(videoAds.IsVideoAvailable);
            var results = new List<bool>();
            // asked for again as soon as the first ends: the next video is not loaded yet
            videoAds.ShowVideo("EXPLORER", watched => { results.Add(watched); videoAds.ShowVideo("EXPLORER", results.Add); });
            RunUntil(() => results.Count == 2);
            RunUntil(videoAds.IsVideoAvailable);
            videoAds.ShowVideo("EXPLORER", results.Add);
            RunUntil(() => results.Count == 3);
            Assert.Equal(new[] { true, false, true }, results);
        }

        [Fact]
        public void FriendInvitedAcceptsAndTheirGiftIsClaimedFromTheInboxWhileOursGoesOnceADay()
        {
            BootGame();
            var other = Login();
            string ourNick = C.ResolveId<UserModel>("localplayer").nick.Value;
            var friends = C.Resolve<FriendsSystem>();
            int refused = 0;
            friends.InviteFriend("Nobody#0000", () => { }, error => refused = error);
            RunUntil(() => refused != 0);
            Assert.Equal(ErrorCodes.InvalidRequest, refused);
            bool invited = false;
            friends.InviteFriend((string)other["player"]["nick"], () => invited = true, error => { });
            RunUntil(() => invited);

            // the other player accepts the request from their inbox and sends a gift
            var request = Post("InBox/Refresh", other)["dynamicData"]["inbox"]["messages"].Cast<JProperty>().Single();
            Post("Friends/Accept", other, ("nick", ourNick), ("message_id", request.Name));
            Post("Friends/SendGift", other, ("nick", ourNick));

            int gold = User.GetResourceAmount("gold");
            bool refreshed = false;
            var inbox = C.Resolve<CoreInBoxSystem>();
            inbox.Refresh(call => refreshed = true);
            RunUntil(() => refreshed);
            string gift = inbox.GetSortedMessagesIds().Single();
            bool claimed = false;
            inbox.Claim(gift, call => claimed = true, call => { });
            RunUntil(() => claimed);
            Assert.Equal(gold + 500, User.GetResourceAmount("gold"));
            Assert.Equal(0, inbox.GetMessageCount());

            bool gifted = false;
            friends.SendGift((string)other["player"]["nick"], () => gifted = true, error => { });
            RunUntil(() => gifted);
            refused = 0;
            friends.SendGift((string)other["player"]["nick"], () => { }, error => refused = error);
            RunUntil(() => refused != 0);
            Assert.Equal(ErrorCodes.InvalidRequest, refused);
        }

        [Fact]
        public void TooManyFriendRequestsInADayAreRefusedWithTheCodeTheFriendsMenuReads()
        {
            BootGame();
            var friends = C.Resolve<FriendsSystem>();
            int failures = 0, last = 0;
            for (int i = 0; i < 11; i++)
            {
                string nick = (string)Login()["player"]["nick"];
                bool answered = false;
                friends.InviteFriend(nick, () => answered = true, error => { failures++; last = error; answered = true; });
                RunUntil(() => answered);
            }
            Assert.Equal(1, failures);
            Assert.Equal(ErrorCodes.FriendsTodayMaxFriendsReached, last);
            Assert.Equal(1507, last);
        }

        [Fact]
        public void CompletedQuestShowsItsToastOnlyOnceTheChaptersThirdLevelIsWon()
        {
            BootGame();
            // a summon completes the daily summon quest while the chapter is new: no toast
            var spin = C.Resolve<CallFactory>().Create<CallSpinLaunch>();
            spin.spin = "BASIC_RUNE";
            bool spun = false;
            spin.Call(call => spun = true);
            RunUntil(() => spun);
            Assert.True(C.Resolve<IWarehouse<Quest>>().Find("q_summon").IsCompleted);
            // the third level won completes the daily quest of three victories: its toast shows
            for (int level = 1; level <= 3; level++) WinLevel(level);
            RunUntil(() => Host.Player.Screen().Contains("[NotificationPopupUI]"));
            Assert.Contains("title: Quest completed\n    description: Win battles.", Host.Player.Screen());
            RunUntil(() => !Host.Player.Screen().Contains("[NotificationPopupUI]"));
            EngineLoop.RunUntil(() => false, 100);
            Assert.DoesNotContain("[NotificationPopupUI]", Host.Player.Screen());
            Assert.Empty(syncErrors);
        }

        [Fact]
        public void DailyQuestCompletedAgainAfterItsGroupIsRenewedIsToldAgain()
        {
            BootGame();
            var told = new List<string>();
            C.Resolve<IMessageBusGlobalSubscriber>().Subscribe<EventQuestCompleted>(e => told.Add(((EventQuestCompleted)e).IdQuestCompleted));
            var quest = C.Resolve<IWarehouse<Quest>>().Find("q_summon");
            void Summon()
            {
                var spin = C.Resolve<CallFactory>().Create<CallSpinLaunch>();
                spin.spin = "BASIC_RUNE";
                bool spun = false;
                spin.Call(call => spun = true);
                RunUntil(() => spun);
            }
            Summon();
            Assert.Equal(new[] { "q_summon" }, told);

            // a day later (the server's stand-in keeps the group as started then) the group is renewed: its quests
            // come back under their ids, not done
            var players = (System.Collections.IDictionary)typeof(Zaltanix.Server.GameServer).GetField("Players", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            foreach (object player in players.Values)
                ((JObject)player.GetType().GetProperty("Dynamic").GetValue(player))["questGroups"]["DAILY_QUESTS"]["started_time"] = 0;
            bool renewed = false;
            C.Resolve<QuestsSystem>().Refresh(call => renewed = true, call => { });
            RunUntil(() => renewed);
            Assert.False(quest.IsCompleted);

            Summon();
            Assert.True(quest.IsCompleted);
            Assert.Equal(new[] { "q_summon", "q_summon" }, told);
        }

        [Fact]
        public void LeavingTheGameSchedulesTheEnergyAndFreeRunePushesForWhenTheyAreDue()
        {
            BootGame();
            WinLevel(1);
            var buy = C.Resolve<CallFactory>().Create<CallRingsMerchantBuy>();
            buy.MerchantId = "GOLD";
            buy.ItemId = "BASIC_RUNE2";
            bool bought = false;
            buy.Call(call => bought = true);
            RunUntil(() => bought);

            // (the quit destroys the project context with the rest)
            var pushApi = C.Resolve<LocalPushNotificationApi>();
            Application.Quit();
            var pushes = pushApi.Scheduled;
            // four energy spent come back at twelve an hour; the free rune with the gold merchant's refresh (four hours);
            // the arena tickets are full: no push for them
            Assert.InRange(pushes.Single(n => n.title == "Energy full").delaySeconds, 1190, 1200);
            Assert.InRange(pushes.Single(n => n.title == "Free rune").delaySeconds, 14300, 14400);
            Assert.DoesNotContain(pushes, n => n.title == "Arena tickets full");
        }

        [Fact]
        public void MineTouchedCollectsWhatItMadeAndSchedulesItsFullPushAgain()
        {
            BootGame();
            int gold = User.GetResourceAmount("gold");
            // the gold mine makes one gold every six seconds: touched once it holds two
            System.Threading.Thread.Sleep(12500);
            var pushes = C.Resolve<LocalPushNotificationApi>().Scheduled;
            RunUntil(() => pushes.Any(n => n.title == "Gold mine full"));
            Press("GOLD_MINE");
            RunUntil(() => User.GetResourceAmount("gold") > gold + 1);
            Assert.Contains(Log, l => l.StartsWith("Analytics: resource COLLECTED ") && l.EndsWith(" gold (Collect:GOLD_MINE)"));
            // emptied, the mine is full again after its storage's time (2000 gold at 600 an hour)
            Assert.Equal(12000f, pushes.Single(n => n.title == "Gold mine full").delaySeconds);
            Assert.Empty(syncErrors);
        }

        [Fact]
        public void OptionsMuteSoundAndMusicAndTheSupportMailCarriesThePlayer()
        {
            BootGame();
            Press("SettingsButton");
            Press("soundToggle");
            Press("musicToggle");
            Assert.True(AudioController._instance.soundSource.mute);
            Assert.True(AudioController._instance.musicSource.mute);
            Assert.Equal(0, PlayerPrefs.GetInt("muteSound", 1));
            Assert.Equal(0, PlayerPrefs.GetInt("muteMusic", 1));
            Press("soundToggle");
            Assert.False(AudioController._instance.soundSource.mute);
            Press("MailButton");
            Assert.Contains(Log, l => l.StartsWith("Application.OpenURL: mailto:support@") && l.Contains("User%20id%3A%20" + C.ResolveId<UserModel>("localplayer").Id));
        }

        [Fact]
        public void RingSoldFromTheRingsMenuPaysItsPriceAndLeavesTheInventoryAndWarehouse()
        {
            BootGame();
            int gold = User.GetResourceAmount("gold");
            Open(TYPE_MENU.CharactersMenuUI);
            Press("CharacterWidget(Clone)");
            Press("RingSlot0");
            Press("sellButton");
            Press("RingCompleteWidget(Clone)");
            Press("confirmSellButton");
            Assert.Contains("messageLabel: Sell the selected rings for 250 gold?", Host.Player.Screen());
            Press("acceptAlertButton");
            RunUntil(() => User.GetResourceAmount("gold") == gold + 250);
            Assert.Empty(Inventory("RINGS").GetItems());
            Assert.Null(C.Resolve<IWarehouse<ItemRing>>().Find("it_ring_atk"));
            Assert.Empty(syncErrors);
        }

        [Fact]
        public void ShopTabsOpenByTheGamesIndexesAndTheResourcesTabSellsInGamePacks()
        {
            BootGame();
            var shop = MenuProvider.GetMenu<ShopMenuUI>(TYPE_MENU.ShopMenuUI);
            Open(TYPE_MENU.ShopMenuUI);
            shop.GetTabBar().OpenTab((int)ShopMenuUI.TabBarItems.PRESTIGE);
            Assert.Contains("titleLabel: Prestige merchant", Host.Player.Screen());
            shop.GetTabBar().OpenTab((int)ShopMenuUI.TabBarItems.RUNES);
            Assert.Contains("titleLabel: Gold merchant", Host.Player.Screen());

            int gems = User.GetResourceAmount("gems"), gold = User.GetResourceAmount("gold");
            Press("RESOURCESTab");
            Press("GOLD_FOR_GEMS/button");
            Press("acceptResourcesButton");
            RunUntil(() => User.GetResourceAmount("gold") == gold + 5000);
            Assert.Equal(gems - 50, User.GetResourceAmount("gems"));
        }

        [Fact]
        public void SummonMenuOfferEndsUnpaidAtTheStoreAndGivesNothing()
        {
            BootGame();
            RunTask<TaskInitInApps>();
            int runes = User.GetResourceAmount("premium_runes");
            Open(TYPE_MENU.SummonMenuUI);
            Press("OfferButton");
            Assert.Contains("title: Summoner pack", Host.Player.Screen());
            Press("buyButton");
            RunUntil(() => Log.Contains("Analytics: error ERROR SALE_ERROR_NATIVE_ERROR: Failed to purchase sale with error NATIVE_ERROR"));
            Assert.Equal(runes, User.GetResourceAmount("premium_runes"));
        }

        [Fact]
        public void ExplorerFastForwardedForGemsComesBackAndItsExperienceLevelsItUp()
        {
            BootGame();
            var explorer = C.Resolve<ExplorerSystem>();
            int refused = 0;
            explorer.FastForward(() => { }, error => refused = error);
            RunUntil(() => refused != 0);
            Assert.Equal(ErrorCodes.InvalidRequest, refused);

            int gems = User.GetResourceAmount("gems");
            // the first level takes sixteen explorations' experience
            for (int i = 0; i < 16; i++)
            {
                int step = 0;
                explorer.SendExplorer(() => step++, null);
                RunUntil(() => step == 1);
                explorer.FastForward(() => step++, null);
                RunUntil(() => step == 2);
                explorer.EndExploration(() => step++, null);
                RunUntil(() => step == 3);
            }
            Assert.Equal(gems - 16 * 10, User.GetResourceAmount("gems"));
            var levelUp = C.Resolve<CallFactory>().Create<LevelUpCall>();
            bool levelled = false;
            levelUp.Call(call => levelled = true);
            RunUntil(() => levelled);
            Assert.Equal(2, Player.Explorer.Level);
        }

        [Fact]
        public void ActivityChestsAreClaimedAfterTheFifthVictory()
        {
            BootGame();
            for (int i = 0; i < 5; i++) WinLevel(1);
            int gold = User.GetResourceAmount("gold");
            Open(TYPE_MENU.ActivityRewardMenuUI);
            Press("buyButton");
            RunUntil(() => User.GetResourceAmount("gold") == gold + 1000);
            Assert.True(C.Resolve<IWarehouse<Quest>>().Find("q_activity_1").IsClaimed);
            Assert.Empty(syncErrors);
        }

        [Fact]
        public void FriendRemovedLeavesBothListsAndAGiftDeletedFromTheInboxGivesNothing()
        {
            BootGame();
            var other = Login();
            string otherNick = (string)other["player"]["nick"], ourNick = C.ResolveId<UserModel>("localplayer").nick.Value;
            var friends = C.Resolve<FriendsSystem>();
            bool invited = false;
            friends.InviteFriend(otherNick, () => invited = true, error => { });
            RunUntil(() => invited);
            var request = Post("InBox/Refresh", other)["dynamicData"]["inbox"]["messages"].Cast<JProperty>().Single();
            Post("Friends/Accept", other, ("nick", ourNick), ("message_id", request.Name));
            Post("Friends/SendGift", other, ("nick", ourNick));

            var inbox = C.Resolve<CoreInBoxSystem>();
            bool refreshed = false;
            inbox.Refresh(call => refreshed = true);
            RunUntil(() => refreshed);
            int gold = User.GetResourceAmount("gold");
            bool deleted = false;
            inbox.Delete(inbox.GetSortedMessagesIds().Single(), call => deleted = true, call => { });
            RunUntil(() => deleted);
            Assert.Equal(0, inbox.GetMessageCount());
            Assert.Equal(gold, User.GetResourceAmount("gold"));

            bool removed = false;
            friends.DeleteFriends(new[] { otherNick }, () => removed = true, error => { });
            RunUntil(() => removed);
            Assert.Empty(Player.friends.friends);
            Assert.False(Post("Friends/Refresh", other)["dynamicData"]["friends"]["friends"].HasValues);
        }

        [Fact]
        public void RateMenuShowsBackOnTheMainMenuAfterAPremiumSummonOnceTheTutorialIsDone()
        {
            BootGame();
            // the summoning building built opens its menu; during the tutorial the main menu never asks
            Press("BuildButton");
            Press("BuildingCardWidget(Clone)");
            RunUntil(() => MenuProvider.GetMenu<BaseMenuUI>(TYPE_MENU.SummonMenuUI).uiElement.isVisible);
            Press("summonWidgets1/button");
            EngineLoop.RunUntil(() => false, 20);
            Press("useRuneButton");
            RunUntil(() => PlayerPrefs.GetInt("ALLOW_SHOW_RATE_MENU", 0) == 1);
            // (as the main menu does each time it comes back)
            var main = MenuProvider.GetMenu<GameMenuUI>(TYPE_MENU.GameMenuUI);
            main.CheckChangeMenu();
            Assert.False(MenuProvider.GetMenu<BaseMenuUI>(TYPE_MENU.RateMenuUI).uiElement.isVisible);

            var tutorial = Zaltanix.Controllers.Tutorial.TutorialController.instance;
            tutorial.SetProgress(Zaltanix.Controllers.Tutorial.TutorialController.COMPLETED_PROGRESS_LEVEL);
            RunUntil(() => tutorial.IsTutorialCompleted());
            // the day's activity chests come first, the next time the rate menu
            main.CheckChangeMenu();
            RunUntil(() => MenuProvider.GetMenu<BaseMenuUI>(TYPE_MENU.ActivityRewardMenuUI).uiElement.isVisible);
            main.CheckChangeMenu();
            RunUntil(() => MenuProvider.GetMenu<BaseMenuUI>(TYPE_MENU.RateMenuUI).uiElement.isVisible);
            Press("YesButton");
            Assert.Contains(Log, l => l.StartsWith("Application.OpenURL: ") && l.Contains(C.Resolve<GameSettings>().URL_GOOGLE_PLAY));
            Assert.Equal(2, PlayerPrefs.GetInt("ALLOW_SHOW_RATE_MENU", 0));
        }

        // Another player of the same game server (a client of its own), logged in as new.
        JObject Login()
        {
            return Post("User/Login", null);
        }

        JObject Post(string command, JObject player, params (string name, string value)[] parameters)
        {
            var body = new JObject();
            if (player != null) body["session"] = player["session"];
            foreach (var (name, value) in parameters) body[name] = value;
            using (var http = new HttpClient())
            {
                var url = "http://127.0.0.1:" + CoreServerSettings.ServerPort() + "/" + command;
                var answer = JObject.Parse(http.PostAsync(url, new StringContent(body.ToString(), Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result);
                Assert.Equal(0, (int)answer["errorCode"]);
                if (player != null) answer["session"] = player["session"];
                return answer;
            }
        }
    }
}
