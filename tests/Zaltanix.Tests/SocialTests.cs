using System.Linq;
using HutongGames.PlayMaker;
using Kongregate;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;
using zaltanix.chat;
using zaltanix.corebase.user;
using zaltanix.coreserver.controllers;
using Zaltanix.Controllers.Tutorial;
using Zaltanix.Messaging;
using Zaltanix.Rings.Battle;
using Zaltanix.Rings.Config;
using Zaltanix.Rings.Tutorial.Actions;
using Zaltanix.Rings.UI;
using Zenject;

namespace Zaltanix.Tests
{
    // Chat, tutorial, analytics and sign-in through the game's own code, booted as the host does.
    public class SocialTests : EngineTest
    {
        void BootToMainMenu()
        {
            Boot(() => Log.Contains("Kernel: scene Game_Rings ready"));
        }

        [Fact]
        public void ChatMessageSentInTheRoomReachesAnotherSubscriberAndTheRoomsHistory()
        {
            BootToMainMenu();
            var c = ProjectContext.Instance.Container;
            var room = ChatChannelsController.currentChannel;
            var friend = FriendsChat(c, "Friend");
            friend.Connect();
            RunUntil(() => { friend.getChatClient().Service(); return friend.ExistQueue(room) && friend.getChatClient().PublicChannels.ContainsKey(room); });

            MenuProvider.GetMenu<ChatMenuUI>(TYPE_MENU.ChatMenuUI).OnSubmit("Hello island");
            RunUntil(() => { friend.getChatClient().Service(); return friend.GetQueue(room).messageList.Count > 0; });

            var received = (MessageChatData)ChatConfiguration.GetData(friend.GetQueue(room).messageList[0]);
            Assert.Equal("Hello island", received.Message);
            Assert.Equal(c.Resolve<UserController>().GetNick(), received.UINick);
            var history = c.Resolve<zaltanix.coreserver.calls.CallFactory>().Create<Zaltanix.Rings.Chat.RingsCallGetHistory>();
            history.channel = room;
            bool answered = false;
            history.Call(call => answered = true, null);
            RunUntil(() => answered);
            Assert.Equal(friend.GetQueue(room).messageList, history.chat_history);
        }

        [Fact]
        public void SummonBelowRarityFourIsNotPostedWhileAnEvolutionIsPostedToTheRoom()
        {
            BootToMainMenu();
            var scene = Object.FindObjectOfType<SceneContext>().Container;
            var handler = new GameObject("SpecialEventsHandler").AddComponent<SpecialEventsHandler>();
            scene.Inject(handler);
            EngineLoop.RunFrame(0.05f);
            var bus = scene.Resolve<IMessageBus>();
            var queue = ProjectContext.Instance.Container.Resolve<IChatController>().GetQueue(ChatChannelsController.currentChannel);

            bus.Notify(new OnInvocationEvent("HERO_FIRE_WARRIOR"));
            bus.Notify(new OnEvolutionEvent("HERO_FIRE_WARRIOR"));
            RunUntil(() => queue.messageList.Count > 0);
            for (int i = 0; i < 10; i++) EngineLoop.RunFrame(0.05f);

            var post = (ViewCharacterChatData)ChatConfiguration.GetData(queue.messageList.Single());
            Assert.Equal("HERO_FIRE_WARRIOR", post.CharacterTemplateId);
            Assert.Equal(3, post.Rarity);
        }

        [Fact]
        public void BossSummonSignalGoesPrivatelyToTheFriendAndAFriendsSignalRefreshesTheBosses()
        {
            BootToMainMenu();
            var c = ProjectContext.Instance.Container;
            var friend = FriendsChat(c, "Friend");
            friend.Connect();
            object signal = null;
            friend.OnPrivateMessageReceived += (sender, message) => signal = sender + ":" + message;
            RunUntil(() => { friend.getChatClient().Service(); return friend.IsChatConnected(); });

            var signals = c.Resolve<zaltanix.rings.chat.PrivateChatController>();
            signals.SendRefreshBosses("Friend");
            RunUntil(() => { friend.getChatClient().Service(); return signal != null; });
            Assert.Equal(c.Resolve<UserController>().GetNick() + ":REFRESH_BOSSES", signal);

            bool refreshed = false;
            var onRefreshed = signals.OnRefreshBossesSuccess;
            signals.OnRefreshBossesSuccess = () => { refreshed = true; onRefreshed?.Invoke(); };
            friend.getChatClient().SendPrivateMessage(c.Resolve<UserController>().GetNick(), "REFRESH_BOSSES");
            RunUntil(() => refreshed);
        }

        [Fact]
        public void ChatOfASecondHostReachesTheFirstHostsServiceForRoomMessagesStatusAndSignals()
        {
            BootToMainMenu();
            var c = ProjectContext.Instance.Container;
            var room = ChatChannelsController.currentChannel;
            // a player of a second host: its chat reaches this host's service over HTTP
            ExitGames.Client.Photon.Chat.ChatServiceLink.Reach(int.Parse(System.Environment.GetEnvironmentVariable("ZALTANIX_CHAT_PORT")));
            var friend = FriendsChat(c, "Friend");
            friend.Connect();
            RunUntil(() => { friend.getChatClient().Service(); return friend.getChatClient().PublicChannels.ContainsKey(room); });

            MenuProvider.GetMenu<ChatMenuUI>(TYPE_MENU.ChatMenuUI).OnSubmit("Hello island");
            RunUntil(() => { friend.getChatClient().Service(); return friend.GetQueue(room).messageList.Count > 0; });
            Assert.Equal("Hello island", ((MessageChatData)ChatConfiguration.GetData(friend.GetQueue(room).messageList[0])).Message);

            string nick = c.Resolve<UserController>().GetNick();
            RunUntil(() => { friend.getChatClient().Service(); return friend.GetFriendStatus(nick) == PhotonChatController.statusChat.BUILDER; });

            bool refreshed = false;
            var signals = c.Resolve<zaltanix.rings.chat.PrivateChatController>();
            var onRefreshed = signals.OnRefreshBossesSuccess;
            signals.OnRefreshBossesSuccess = () => { refreshed = true; onRefreshed?.Invoke(); };
            friend.getChatClient().SendPrivateMessage(nick, "REFRESH_BOSSES");
            RunUntil(() => refreshed);
        }

        // Another player's chat, with its own nick.
        static PhotonChatController FriendsChat(DiContainer c, string nick)
        {
            var friendContainer = new DiContainer(c);
            var friendModel = new UserModel();
            friendModel.nick.Value = nick;
            friendContainer.Bind<UserModel>().WithId("localplayer").FromInstance(friendModel);
            friendContainer.Bind<UserController>().AsSingle();
            return friendContainer.Instantiate<PhotonChatController>();
        }

        [Fact]
        public void NewPlayerIsLedThroughTheTutorialStepsAndItsProgressIsSaved()
        {
            var tutorial = StartTutorial(-1);

            Assert.Equal("Welcome", tutorial.fsm.Fsm.ActiveStateName);
            Assert.True(tutorial.tutorialMenu.uiElement.isVisible);
            Assert.True(Host.Player.Press("PLAY"));
            Assert.Equal("Welcome", tutorial.fsm.Fsm.ActiveStateName);
            Host.Player.Press("IntroPopup");
            Assert.Equal("Welcome2", tutorial.fsm.Fsm.ActiveStateName);
            Host.Player.Press("IntroPopup");
            Assert.Equal("Mine", tutorial.fsm.Fsm.ActiveStateName);
            RunUntil(() => tutorial.GetProgress() == 10);
            Assert.Contains(KongregateAPI.GetAPI().Analytics.Events, e => e.Name == "tutorial_step_ends" && (int)e.Fields["step_number"] == 10);

            // a player who finished it goes straight to the main menu
            tutorial.SetProgress(TutorialController.COMPLETED_PROGRESS_LEVEL);
            RunUntil(() => tutorial.IsTutorialCompleted());
            MenuProvider.GetMenu<GameMenuUI>(TYPE_MENU.GameMenuUI).uiElement.Hide(true);
            Object.FindObjectOfType<Zaltanix.Tasks.TaskInitTutorial>().Run(null);
            Assert.False(tutorial.IsRunning);
            Assert.False(tutorial.tutorialMenu.uiElement.isVisible);
            Assert.Same(MenuProvider.GetMenu<GameMenuUI>(TYPE_MENU.GameMenuUI), MenuProvider.currentMenu);
        }

        [Fact]
        public void TutorialResumesAtTheStepOfItsSavedProgressAndWaitsThereForTheNick()
        {
            var tutorial = StartTutorial(50);
            Assert.Equal("Nick", tutorial.fsm.Fsm.ActiveStateName);
            Assert.True(MenuProvider.GetMenu<GameMenuUI>(TYPE_MENU.GameMenuUI).uiElement.isVisible);

            tutorial.bus.Notify(new OnChangeNick());
            Assert.Equal("Arena", tutorial.fsm.Fsm.ActiveStateName);
            RunUntil(() => tutorial.GetProgress() == 60);
        }

        // Boots with the tutorial on, its saved progress as given (-1: none), and runs TaskInitTutorial as Game_Rings does.
        TutorialController StartTutorial(int progress)
        {
            BootToMainMenu();
            ProjectContext.Instance.Container.Resolve<RingsGameConfig>().TutorialDisabled = false;
            var tutorial = TutorialController.instance;
            if (progress >= 0)
            {
                tutorial.SetProgress(progress);
                RunUntil(() => tutorial.GetProgress() == progress);
            }
            Host.Tutorial.Build(tutorial);
            tutorial.tutorialMenu.gameObject.SetActive(true);
            EngineLoop.RunFrame(0.05f);
            Object.FindObjectOfType<Zaltanix.Tasks.TaskInitTutorial>().Run(null);
            return tutorial;
        }

        [Fact]
        public void TutorialWaitForABuildFinishesOnlyOnItsOwnBuilding()
        {
            var bus = new MessageBus();
            var go = new GameObject("Tutorial");
            var tutorial = go.AddComponent<TutorialController>();
            tutorial.bus = bus;
            tutorial.fsm = go.AddComponent<PlayMakerFSM>();
            tutorial.fsm.Fsm = new Fsm
            {
                States = new[]
                {
                    new FsmState("Build") { Actions = new FsmStateAction[] { new WaitBuild { buildingName = "INVOCATION" } }, Transitions = new[] { new FsmTransition("OnBuildDone", "Summon") } },
                    new FsmState("Summon") { Transitions = new[] { new FsmTransition("OnBuildDone", "Build") } },
                },
            };
            tutorial.fsm.Fsm.Start();

            bus.Notify(new FinishCronstruction("GOLD_MINE"));
            Assert.Equal("Build", tutorial.fsm.Fsm.ActiveStateName);
            bus.Notify(new FinishCronstruction("INVOCATION"));
            Assert.Equal("Summon", tutorial.fsm.Fsm.ActiveStateName);
            // the wait has let go of the bus: a second circle built does not send the machine back
            bus.Notify(new FinishCronstruction("INVOCATION"));
            Assert.Equal("Summon", tutorial.fsm.Fsm.ActiveStateName);
        }

        [Fact]
        public void FinishedBattleSendsPlayEndsFilledFromTheBattleAndItsLoot()
        {
            BootToMainMenu();
            foreach (var name in new[] { "PLAY", "Chapter1", "playButton", "CharacterInfoWidgetHERO_FIRE_WARRIOR", "fightButton" })
            {
                RunUntil(() => Host.Player.Find(name)?.GetComponent<UnityEngine.UI.Button>()?.interactable == true);
                Host.Player.Press(name);
            }
            RunUntil(() => Log.Contains("Task completed: TaskStartBattle"));
            var config = Object.FindObjectOfType<BattleManager>().GetBattleConfig();
            var user = ProjectContext.Instance.Container.Resolve<UserController>();
            int gold = user.GetResourceAmount("gold");

            Object.FindObjectOfType<BattleManager>().FinishBattle(ConfigGameplay.BATTLE_RESULT.VICTORY);
            var events = KongregateAPI.GetAPI().Analytics.Events;
            RunUntil(() => events.Any(e => e.Name == "play_ends"));

            var playEnds = events.Last(e => e.Name == "play_ends");
            var playStarts = events.Last(e => e.Name == "play_starts");
            Assert.Equal(playStarts.Fields["play_id"], playEnds.Fields["play_id"]);
            Assert.Equal("CHAPTER1_EASY_1", playEnds.Fields["map_name"]);
            Assert.Equal("CAMPAIGN", playStarts.Fields["mode"]);
            Assert.Equal("CAMPAIGN", playEnds.Fields["mode"]);
            Assert.Equal(config.Energy, playEnds.Fields["pve_energy_used"]);
            Assert.Equal(false, playEnds.Fields["is_pvp"]);
            Assert.Equal(JsonConvert.SerializeObject(new[] { "HERO_FIRE_WARRIOR" }), playEnds.Fields["player_loadout"]);
            Assert.Equal(user.GetResourceAmount("gold") - gold, playEnds.Fields["soft_currency_change"]);
            Assert.Equal(user.GetNick(), playEnds.CommonProps["game_username"]);
        }

        [Fact]
        public void PlayersLevelUpSendsItsEventWithTheNewLevel()
        {
            BootToMainMenu();
            var main = ProjectContext.Instance.Container.ResolveId<zaltanix.corebase.IGameDynamicModel>("localplayer").GetMainCharacter();
            main.level = main.level + 1;

            var levelUp = KongregateAPI.GetAPI().Analytics.Events.Single(e => e.Name == "player_level_ups");
            Assert.Equal(main.level + 1, levelUp.Fields["new_level"]);
            Assert.Equal(main.level, levelUp.CommonProps["player_level"]);
        }

        [Fact]
        public void PurchaseAttemptFromTheShopSendsTheAttemptAndItsFailureUnderOneId()
        {
            BootToMainMenu();
            Host.Player.Press("SHOP");
            RunUntil(() => Host.Player.Press("GEMS_SMALL/button"));
            var events = KongregateAPI.GetAPI().Analytics.Events;
            RunUntil(() => events.Any(e => e.Name == "FinishPurchase"));

            var attempt = events.Single(e => e.Name == "StartPurchase");
            Assert.Equal("ShopSectionWidget", attempt.Fields["context_of_offer"]);
            Assert.Equal("USD", attempt.Fields["local_currency_type"]);
            Assert.Equal(0.99f, attempt.Fields["usd_cost"]);
            var failure = events.Single(e => e.Name == "FinishPurchase");
            Assert.Equal("FAIL", failure.Fields["result_code"]);
            Assert.Equal(attempt.Fields["iap_id"], failure.Fields["iap_id"]);
            Assert.NotEqual("", failure.Fields["iap_id"]);
        }

        [Fact]
        public void SignInThroughTheKongregateWindowSendsTheKongDataToTheServer()
        {
            BootToMainMenu();
            var c = ProjectContext.Instance.Container;
            var user = c.Resolve<Zaltanix.Rings.Base.RingsUserModel>();
            Assert.Equal("", user.kongId);
            c.Resolve<KongregateRingsController>().Open();

            // the server keeps it: a login brings it back
            bool loggingIn = false;
            RunUntil(() =>
            {
                if (!loggingIn && (loggingIn = true)) c.Resolve<ICallUserController>().Login(() => loggingIn = false, null, null);
                return user.kongId == KongregateAPI.GetAPI().Services.GetUserId().ToString();
            });
            Assert.Equal(KongregateAPI.GetAPI().Services.GetUsername(), user.kongUserName);
        }

        [Fact]
        public void NickChangeReachesTheServerAndTheChatAndAnEmptyNickShowsTheGamesMessage()
        {
            BootToMainMenu();
            var c = ProjectContext.Instance.Container;
            var popup = MenuProvider.GetMenu<LoginPopupUI>(TYPE_MENU.LoginPopupUI);
            bool accepted = false;
            popup.Setup(() => accepted = true);
            MenuProvider.GoNextMenu(popup);

            Host.Player.Fill("inputField", "");
            Host.Player.Press("AcceptButton");
            Assert.Contains("errorLabel: Write a nick.", Host.Player.Screen());
            Host.Player.Fill("inputField", "Zaltar");
            Host.Player.Press("AcceptButton");
            RunUntil(() => accepted);
            // the chat connects again under the new nick (friends and their signals know the player by it)
            var chat = c.Resolve<IChatController>();
            RunUntil(() => chat.IsChatConnected() && chat.getChatClient().UserId == "Zaltar#1000");

            // the server keeps it: a new login brings it back
            bool loggedIn = false;
            c.Resolve<ICallUserController>().Login(() => loggedIn = true, null, null);
            RunUntil(() => loggedIn);
            Assert.Equal("Zaltar#1000", c.Resolve<UserController>().GetNick());
        }

        [Fact]
        public void NickInvitedAgainLeavesTheRecentInviteOfALongerNickHoldingItAndTheFriendsMenuStillOpens()
        {
            BootToMainMenu();
            // a new player is first asked a nick
            Press("FRIENDS");
            Host.Player.Fill("inputField", "Zaltar");
            Press("AcceptButton");
            RunUntil(() => Visible(TYPE_MENU.FriendsMenuUI));
            foreach (var nick in new[] { "BOBBY", "BOB", "BOB" })
            {
                Host.Player.Fill("FriendsMenuUI/inputField", nick);
                Press("AddFriendButton");
                // no player has that nick: the game says so
                Press("acceptAlertButton");
            }
            Press("FriendsMenuUI/closeButton");
            RunUntil(() => Visible(TYPE_MENU.GameMenuUI));
            // opened again as its button does (the button lets no second touch through within half a second)
            MenuProvider.GetMenu<GameMenuUI>(TYPE_MENU.GameMenuUI).GoFriends();
            RunUntil(() => Visible(TYPE_MENU.FriendsMenuUI));
            Assert.Contains(PlayerPrefsX.GetStringArray("RECENTLY_INVITED_FRIENDS_ARRAY"), e => e.StartsWith("BOBBY%%%%%"));
        }
    }
}
