/*
 * Drives the explorer menu: it reads the explorer state from the injected player model, then shows
 * either an idle panel with the send cost and duration or a searching panel with a live countdown
 * and progress bar. Sending, ending an exploration and watching a rewarded video all go through
 * the explorer system with callbacks. A finished exploration and a watched video share one success
 * path, which refreshes the idle panel, shows the loot popup, posts an end-of-exploration bus
 * event and logs economy analytics. SetLevel must run before anything reads the explorer field,
 * because it is the only place that assigns it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Assets.Zaltanix.Kongregate.Analytics.Collectors;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.ExtensionMethods;
using Zaltanix.Kongregate.Analytics.Collectors;
using Zaltanix.Messaging;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.Camera;
using Zaltanix.Rings.Systems.ExplorerSystem;
using Zaltanix.Rings.UI;
using Zaltanix.Rings.UI.Tutorial;
using zaltanix.corebase;
using zaltanix.coreserver;
using zaltanix.coreserver.calls.gachas;
using zaltanix.coreserver.controllers;
using zaltanix.video;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using static Zaltanix.ExtensionMethods.RingsMiscExtensions;

namespace Zaltanix.Rings.UI
{
    public class ExplorerMenuUI : BaseMenuUI
    {
        [Inject] public IAssetProvider assetProvider;
        
        /// <summary>
        /// Pool of prize widgets, two prizes per widget; RefreshPrizes grows it by cloning
        /// prizesWidget and never shrinks it, only hiding unused entries.
        /// </summary>
        [SerializeField] private List<ExplorerPrizesWidget> explorerList = new List<ExplorerPrizesWidget>();

        [Inject(Id = "localplayer")] private IGameDynamicModel _iGameDynamicModel;

        [Inject] private IGameStaticModel _gameStaticModel;

        [Inject] private ServerTimeController _serverTime;
        
        [Inject] private ExplorerSystem explorerSystem;
        
        [Inject] private VideoAdSystem videoAdSystem;
        
        [Inject] private IMessageBus bus;
        
        [Inject] public EconomyTransactionsCollector economyTransactionsCollector;
        [Inject] public KongregateRingsController kongregateController;
        
        public BuildingConstructorManager buildingManager;

        [SerializeField] private BuildingPortraitCamera cameraPortrait;

        [SerializeField] private ExplorerPrizesWidget prizesWidget;
        [SerializeField] private TextMeshProUGUI levelText;
        [SerializeField] private Scrollbar levelScrollbar;

        [SerializeField] private GameObject searchingWidget;
        [SerializeField] private Scrollbar searchingScrollbar;
        [SerializeField] private TextMeshProUGUI searchingTimeleft;
        [SerializeField] private CountDown countDown;

        [SerializeField] private GameObject searchWidget;
        [SerializeField] private TextMeshProUGUI searchButtonTimeleft;
        [SerializeField] private Image searchButtonCostIcon;
        [SerializeField] private TextMeshProUGUI searchButtonCost;
        [SerializeField] private SalePopupAnimationController anim;
        
       
        
        /// <summary>
        /// A direct cast, so an injected model of another type throws InvalidCastException on first
        /// access.
        /// </summary>
        private RingsGameDynamicModel ringsDynamicModel => (RingsGameDynamicModel) _iGameDynamicModel;

        /// <summary>
        /// Assigned only in SetLevel, so it holds whatever the model returned at the last refresh.
        /// </summary>
        private Zaltanix.Rings.Explorer.ExplorerModel explorer;
        
        [Inject]
        private NavActionsCollector navCollector;

        public override void Initialize()
        {
            base.Initialize();
            
        }

        protected override void InitializeAfterEnable()
        {
            base.InitializeAfterEnable();

            // Runs first because it assigns the explorer field that every branch below reads.
            SetLevel();

            // A zero end time takes the idle branch; any other value means an exploration was
            // started.
            if (explorer.SendToExploreEndTime != 0)
            {
                //BUSCANDO
           
                if (explorer.SendToExploreEndTime <= _serverTime.GetServerTimestamp())
                {
                    // The end time has already passed, so completion is requested from the server
                    // right away; both panels stay hidden until OnFinishExplorerWithPrizes
                    // rebuilds the idle one.
                    explorerSystem.EndExploration(OnFinishExplorerWithPrizes, OnSearchCallFail);
                    searchingWidget.SetActive(false);
                    searchWidget.SetActive(false);
                }
                else
                {
                    ConfigureSearching();
                }
            }
            else
            {
                ConfigureIdle();
                anim.Play();
            }

        }

        private void ConfigureIdle()
        {
            // Re-reads the explorer from the model, so level and prizes reflect the state after a
            // finished exploration.
            SetLevel();
            searchingWidget.SetActive(false);
            searchWidget.SetActive(true);

            // ExplorationDuration is taken as seconds; for example 3600 gives a one-hour span for
            // the button label.
            var time = new TimeSpan(0,0,0,explorer.ExplorationDuration);
            searchButtonTimeleft.text = time.ToUnits(-1, TIME_UNIT.SECOND, TIME_UNIT.DAY, true);
            // Only the first currency and price entries are shown, matching the single check made
            // in OnSearchButtonClick.
            searchButtonCostIcon.sprite = assetProvider.ProvideResourceByName<Sprite>(ConfigResources.GetIconDefault(explorer.SendPriceCurrency[0]));
            searchButtonCost.text = explorer.SendPrice[0].ToString();
            
            var g = MenuProvider.GetMenu<GameMenuUI>(TYPE_MENU.GameMenuUI);
            g.RefreshBoat();
        }



        public void OnSearchButtonClick()
        {
            KongregateAPI.GetAPI().Analytics.AddEvent("nav_actions", navCollector.Collect(
                "ExplorerSearch", 
                "Explorer Menu",
                "Sends explorer to search items"));
            
            if (AudioCollection._instance != null)
            {
                AudioCollection._instance.Play("ui_click");
            }
            
            // Affordability is checked on the client against the first price entry only, before
            // any server call; with 90 owned and a cost of 100 the popup branch runs.
            var currentAmount = _userController.GetResourceAmount(explorer.SendPriceCurrency[0]);
            var cost = explorer.SendPrice[0];

            if (currentAmount >= cost)
            {
                // ConfigureSearching runs only after the server accepts the send; on failure the
                // error code is just logged.
                explorerSystem.SendExplorer(ConfigureSearching, OnSearchCallFail);
                anim.PlayReverse();
            }
            else
            {
                var title = LanguageWrapper.Get("ME_EXPLORER_RESOURCES_TITLE", LanguageSheetType.MESSAGES);
                var description = string.Format(LanguageWrapper.Get("ME_EXPLORER_RESOURCES_DESCRIPTION", LanguageSheetType.MESSAGES));

                MenuProvider.EnablePopup(title, description);
            }
        }

        private void OnSearchCallFail(int error)
        {
            Debug.LogError("Error al intentar explorar: " + error);
        }

        private void OnFinishSearchTime()
        {
            explorerSystem.EndExploration(OnFinishExplorerWithPrizes, OnSearchCallFail);
        }

        /// <summary>
        /// Shared success callback for EndExploration and WatchVideo. ConfigureIdle runs before the
        /// popup and event so the explorer field is refreshed from the model before its Loot is
        /// read.
        /// </summary>
        private void OnFinishExplorerWithPrizes()
        {
            SendKongregateAnalytics(false, 0);
            
            ConfigureIdle();
            ShowPrizesPopup();
            SendEndExplorationEvent();
            anim.Play();
        }

        private void SendEndExplorationEvent()
        {
            var drops = new StringBuilder();
            // Builds "json:value," per drop with a trailing comma; loot of gold 50 and gems 2
            // yields "gold:50,gems:2,".
            foreach (var drop in explorer.Loot)
            {
                drops.Append(drop.json);
                drops.Append(":");
                drops.Append(drop.value);
                drops.Append(",");
            }
            bus.Notify(new EndExplorationEvent(drops.ToString()));
        }

        private void ShowPrizesPopup()
        {
            // The multi-popup is closed before the reward popup is pushed as the next menu.
            MenuProvider.GetMenu<MultiPopupUI>(TYPE_MENU.MultiPopupUI).GoBackMenu();
            var popup = MenuProvider.GetMenu<GachaRewardPopup>(TYPE_MENU.GachaRewardPopup);
            popup.Setup(explorer.Loot);
            MenuProvider.GoNextMenu(popup);
        }

        private void ConfigureSearching()
        {
            searchingWidget.SetActive(true);
            searchWidget.SetActive(false);

            // Elapsed seconds divided by a float, so the division is fractional; 30 s into a 60 s
            // run gives 30 / 61.4 ≈ 0.49.
            var s = _serverTime.GetServerTimestamp() - explorer.SendToExploreStartTime;
            searchingScrollbar.size = s / (explorer.ExplorationDuration + 1.4f);
            
            // Remaining seconds plus 2; with 100 s left the countdown starts at 102 s.
            var time2 = 2 + explorer.SendToExploreEndTime - _serverTime.GetServerTimestamp();
            var timeSpan2 = new TimeSpan(0, 0, 0, time2);
            searchingTimeleft.text = timeSpan2.ToUnits(-1, TIME_UNIT.SECOND, TIME_UNIT.DAY, true);

            // Stopped before Init so a countdown already running from an earlier call is reset
            // instead of continuing with old callbacks.
            countDown.Stop();
            // RefreshCooldown is called on each tick and OnFinishSearchTime when it reaches zero,
            // which asks the server to end the exploration.
            countDown.Init(timeSpan2, RefreshCooldown, OnFinishSearchTime);
            countDown.StartCountDown();

            var g = MenuProvider.GetMenu<GameMenuUI>(TYPE_MENU.GameMenuUI);
            g.RefreshBoat();
        }

        private void SendKongregateAnalytics(bool sendExplorer, int costAmount)
        {
            var digests = new List<EconomyTransactionsCollector.resourceDigest>();

            EconomyTransactionsCollector.resourceDigest resourceDigest;

            var gold = 0;
            var gems = 0;
            string sentResources = string.Empty;

            // When true, only the send cost is recorded, as negative gold; otherwise every loot
            // entry is recorded.
            if (sendExplorer)
            {
                resourceDigest = economyTransactionsCollector.GetResourceDigest("resources", "gold", -costAmount);
                digests.Add(resourceDigest);
                gold += -costAmount;
                sentResources += (-costAmount) + " gold";
            }
            else
            {
                for (int i = 0; i < explorer.Loot.Count; i++)
                {
                    var s = "resources";

                    // The category comes from the first substring match on the lowercased key, in
                    // the order fragment, essence, memories, runes; a key such as "Rune_Fire"
                    // matches none and stays "resources".
                    var v = explorer.Loot[i].json.ToLower();

                    if (v.Contains("fragment"))
                    {
                        s = "fragments";
                    }
                    else if (v.Contains("essence"))
                    {
                        s = "essence";
                    }
                    else if (v.Contains("memories"))
                    {
                        s = "memory";
                    }
                    else if (v.Contains("runes"))
                    {
                        s = "runes";
                    }

                    resourceDigest = economyTransactionsCollector.GetResourceDigest(s, explorer.Loot[i].json, explorer.Loot[i].value);
                    digests.Add(resourceDigest);
                    
                    // Gold and gem totals count only exact, case-sensitive "gold" and "gems" keys,
                    // unlike the lowercased category test above.
                    if (explorer.Loot[i].json == "gold")
                    {
                        gold += explorer.Loot[i].value;
                    }
                    else if (explorer.Loot[i].json == "gems")
                    {
                        gems += explorer.Loot[i].value;
                    }

                    sentResources += explorer.Loot[i].value + " " + explorer.Loot[i].json + " ,";
                }
            }
            
            var reason = "Send explorer";
            
            if (!sendExplorer)
            {
                reason = "Collect explorer rewards";
            }
                
            var collectEconomy = economyTransactionsCollector.CollectEconomy("Send explorer",
                sentResources, gems, gold, economyTransactionsCollector.GetDigestList(digests), reason);

            // The event is added only when the collector returns a payload.
            if (collectEconomy != null)
            {
                kongregateController.API.Analytics.AddEvent("economy_transactions", collectEconomy);
            }
        }

        private void RefreshCooldown(TimeSpan time)
        {
            searchingTimeleft.text = time.ToUnits(-1, TIME_UNIT.SECOND, TIME_UNIT.DAY, true);
            var s = _serverTime.GetServerTimestamp() - explorer.SendToExploreStartTime;
            // Same progress formula as ConfigureSearching, recomputed from server time on each
            // tick instead of from the TimeSpan passed in.
            searchingScrollbar.size = s / (explorer.ExplorationDuration + 1.4f);
        }

        private void SetLevel()
        {
            explorer = ringsDynamicModel.Explorer;
            RefreshPrizes();
            var explorer_max_level = ((RingsConfigurationStaticModel) _gameStaticModel.GetConfiguration()).explorer_max_level.ToString();
            levelText.text = string.Format(LanguageWrapper.Get("BU_LEVEL", LanguageSheetType.BUILDER).ToUpper(), explorer.Level + "/"+explorer_max_level);
            // Fills as currentExperience / (Level³ + 15); at level 2 with 10 experience that is 10
            // / 23 ≈ 0.43.
            levelScrollbar.size = explorer.currentExperience / (explorer.Level * explorer.Level * explorer.Level + 15f);
        }

        private void RefreshPrizes()
        {
            // Every pooled widget is hidden first, so widgets left over from a longer previous
            // list stay hidden.
            for (var i = 0; i < explorerList.Count; i++)
            {
                explorerList[i].gameObject.SetActive(false);
            }
            var prizes = explorer.GetPosibleLoot();
            // Each pass consumes two prizes, since i is also incremented inside the body; i / 2 is
            // the widget index. With five prizes, widgets 0 and 1 get two each and widget 2 gets
            // one and hides its second slot.
            for (var i = 0; i < prizes.Count; i++)
            {
                ExplorerPrizesWidget prize;
                // The pool is short by at most one widget here, so a clone is made under the
                // template's parent and appended at index i / 2.
                if (explorerList.Count <= i/2)
                {
                    prize = Instantiate(prizesWidget, prizesWidget.transform.parent);
                    explorerList.Add(prize);
                }
                else
                {
                    prize = explorerList[i / 2];
                }

                prize.gameObject.SetActive(true);
                prize.InitializePrice1(prizes[i].icon, prizes[i].min + " - " + prizes[i].max, assetProvider);
                i++;
                if (i < prizes.Count)
                {
                    prize.InitializePrice2(prizes[i].icon, prizes[i].min + " - " + prizes[i].max, assetProvider);
                }
                else
                {
                    prize.HidePrizes2();
                }
            }
        }

        public void OnWatchVideoClick()
        {
            if (AudioCollection._instance != null)
            {
                AudioCollection._instance.Play("ui_click");
            }
            
            // The cap is compared on the client using the model's counters; at the limit only the
            // info popup is shown and no video is requested.
            if (explorer.WatchedVideos < explorer.MaxVideosPerHour)
            {
                KongregateAPI.GetAPI().Analytics.AddEvent("nav_actions", navCollector.Collect(
                    "WatchVideoButton", 
                    "Explorer Popup",
                    "Watch a rewarded video"));
                
                videoAdSystem.ShowVideo("EXPLORER", OnFinishSearchVideo);
            }
            else
            {
                var title = LanguageWrapper.Get("BU_INFO_EXPLORER_TITLE", LanguageSheetType.BUILDER);
                var description = string.Format(LanguageWrapper.Get("BU_MAX_VIDEOS_REACHED", LanguageSheetType.BUILDER));

                MenuProvider.EnablePopup(title, description);
            }
        }

        private void OnFinishSearchVideo(bool success)
        {
            // A failed or skipped video does nothing; on success the server call ends in the same
            // reward path as a finished exploration.
            if (success)
            {
                explorerSystem.WatchVideo(OnFinishExplorerWithPrizes, OnSearchCallFail);
            }
        }
        
        public void OnInfoButtonClick()
        {   
            if (AudioCollection._instance != null)
            {
                AudioCollection._instance.Play("ui_click");
            }
            
            var title = LanguageWrapper.Get("BU_INFO_EXPLORER_TITLE", LanguageSheetType.BUILDER);
            var description = string.Format(LanguageWrapper.Get("BU_INFO_EXPLORER_DESCRIPTION", LanguageSheetType.BUILDER));

            MenuProvider.EnablePopup(title, description);
        }

        public override void GoBackMenu()
        {
            base.GoBackMenu();
            // The portrait camera is hidden after the base menu has gone back.
            cameraPortrait.HidePortraitCamera();
        }

        public override void FreeResources()
        {
            base.FreeResources();
        }

        protected override void BlockingMenu()
        {
        }

        protected override void UnBlockingMenu()
        {
        }

        public void InitExplorerTutorial()
        {
            // Subscribed before the popup is shown so the close event cannot be missed.
            bus.Subscribe<OnExplorerTutorialClosed>(OnExplorerTutorialClosedHandler);

            TutorialPopupController popup = MenuProvider.GetMenu<TutorialPopupController>(TYPE_MENU.TutorialPopup);
            popup.Init(LanguageWrapper.Get("BU_EXPLORER_TITLE", LanguageSheetType.BUILDER), LanguageWrapper.Get("BU_EXPLORER_UNLOCKED_DESCRIPTION", LanguageSheetType.BUILDER), true);
            popup.SetExplorerTutorial();
            popup.Show();
        }

        private void OnExplorerTutorialClosedHandler(IMessageBusEvent obj)
        {
            // Unsubscribes first so the handler runs once per InitExplorerTutorial call, then
            // brings the explorer building into view.
            bus.UnSubscribe<OnExplorerTutorialClosed>(OnExplorerTutorialClosedHandler);
            buildingManager.ShowBuildingByTemplateID("EXPLORER");
        }
    }
}
