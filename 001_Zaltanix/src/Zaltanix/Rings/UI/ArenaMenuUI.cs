/*
 * Runs the arena screen: a rivals list, a global ranking and a season view, shown one at a time by
 * switching which scroll object is active. Initialize sends the click analytics event, fills the
 * title and stats widgets, and subscribes once to the local arena ticket count.
 * InitializeAfterEnable sends the player to the defense setup menu if arenaSystem reports no ready
 * defense, and otherwise shows rivals. Choosing a rival checks tickets, asks arenaSystem to
 * prepare the battle and opens the battle menu from its callback; a successful rivals refresh
 * clears the grid and reruns both setup steps.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using Zenject;
using zaltanix;
using zaltanix.corebase.user;
using zaltanix.corebase;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.Calls.Arena;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Rings.Utils;
using DG.Tweening;
using DoozyUI;
using Zaltanix.Core.Analytics;
using Zaltanix.ExtensionMethods;

using Zaltanix.Messaging;
using Zaltanix.Rings.Config;

namespace Zaltanix.Rings.UI
{
    public class ArenaMenuUI : BaseMenuUI
    {
        [Inject] private IAssetProvider assetProvider;
        [Inject] zaltanix.corebase.IGameStaticModel _gameStaticModel;
        [Inject(Id="localplayer")] zaltanix.corebase.IGameDynamicModel _gameDynamicModel;
        [Inject] private ArenaSystem arenaSystem;
        [Inject] private IWarehouse<RingsCharacterModel> _characterWarehouse;
        [Inject] private RingsUserModel userModel;
        [Inject] private zaltanix.corebase.user.UserController userController;

        public zaltanix.corebase.user.UserController UserController { get { return userController; } set { userController = value; } }
        [Inject] private IMessageBus bus;

        [SerializeField] private BattleCharacterSelectionMenu battleMenu;
        [SerializeField] private ArenaMenuTitleWidget titleWidget;
        [SerializeField] private PlayerStatsWidget statsWidget;

        [SerializeField] private ToggleGroup selectionButtons;
        [SerializeField] private Toggle matchButton;
        [SerializeField] private PlayerArenaEntry[] playerEntries;
        [SerializeField] private RankingEntry[] rankingEntries;
        [SerializeField] private ReloadRivalsWidget reloadWidget;
        [SerializeField] private GameObject rivalsScroll;
        [SerializeField] private GameObject rankingScroll;
        [SerializeField] private GameObject seasonScroll;
        /// <summary>
        /// Number of rows filled in both the rivals list and the ranking list; playerEntries and
        /// rankingEntries need at least this many elements, because both loops index them up to
        /// this value.
        /// </summary>
        [SerializeField] private int MAX_RIVALS = 10;
        RingsGameDynamicModel ringsDynamicModel;
        [SerializeField]
        private SeasonArenaWidget seasonArena;

        public Image seasonIcon;
        public SeasonArenaWidget seasonArenaWidget;

        private IDisposable ticketsSubscription;
        public SeasonAreaWidget seasonArea;

        /// <summary>
        /// Set by OpenBattleMenu to ignore repeated rival picks; only Initialize clears it.
        /// </summary>
        private bool clickBlocked;

        /// <summary>
        /// A single event object, sent again on every Initialize.
        /// </summary>
        DesignEvent clickArena = new DesignEvent("CLICK:ARENA");

        public override void Initialize()
        {
            base.Initialize();

            analyticsProvider.SendEvent(clickArena);

            clickBlocked = false;
            ringsDynamicModel = (RingsGameDynamicModel)_gameDynamicModel;

            RingsCharacterDynamicModel mainCharacter = (RingsCharacterDynamicModel)_gameDynamicModel.GetMainCharacter();
            // The main character's level is shown plus one, so a stored 4 appears as 5.
            titleWidget.Init(assetProvider, userModel.avatar_character, UserController.GetUINick(), mainCharacter.level + 1);
            titleWidget.AddListener(OnPrestigeClick);

            statsWidget.Init(ringsDynamicModel.global_ranking.position, UserController.GetElo(), UserController.GetResourceAmount(Config.RESOURCE_TYPE.ARENA_TICKETS.Description()), UserController.GetResourceAmount(Config.RESOURCE_TYPE.PRESTIGE.Description()));
            // The null check keeps a refresh, which reruns Initialize, from adding a second ticket
            // listener; FreeResources sets it back to null so the next Initialize subscribes
            // again.
            if (ticketsSubscription == null)
                ticketsSubscription = userController.SubscribeLocal(Config.RESOURCE_TYPE.ARENA_TICKETS.Description(), (x) => { statsWidget.SetTickets(x); });

            SetSeasonIcon();
        }

        private void OnPrestigeClick()
        {
            if (AudioCollection._instance != null)
            {
                AudioCollection._instance.Play("ui_click");
            }
            // The menu is cast to ShopMenuUI, and the prestige tab is opened after the transition
            // to that menu is requested.
            var menu = (ShopMenuUI)MenuProvider.GetMenu<BaseMenuUI>(TYPE_MENU.ShopMenuUI);

            GoNextMenu(menu, false, true);

            menu.GetTabBar().OpenTab((int)ShopMenuUI.TabBarItems.PRESTIGE);
        }

        protected override void InitializeAfterEnable()
        {
            base.InitializeAfterEnable();
            // Without a ready defense the rivals list is skipped entirely and the defense setup
            // menu opens instead.
            if (!arenaSystem.IsDefenseReady())
            {
                OpenSetDefenseMenu(true);
                return;
            }
            ActivateCountDown();
            ShowRivalsList(ringsDynamicModel.arena.rivals);
            matchButton.isOn = true;
            seasonArenaWidget.Initialize(null);
        }

        public void ShowRivals(bool active)
        {
            // Does nothing when active is false.
            if (active)
            {
                if (AudioCollection._instance != null)
                {
                    AudioCollection._instance.Play("ui_click");
                }
                ActivateCountDown();
                ShowRivalsList(ringsDynamicModel.arena.rivals);
            }
        }

        private void ActivateCountDown()
        {
            reloadWidget.gameObject.SetActive(true);
            // Stops any running countdown before Init so the timer starts over from the arena's
            // last refresh time and refresh interval.
            reloadWidget.GetComponent<CountDown>().Stop();
            reloadWidget.Init(ringsDynamicModel.arena.last_refresh_time, ringsDynamicModel.arena.RefreshTime);
        }

        public void ShowRanking(bool active)
        {
            if (active)
            {
                if (AudioCollection._instance != null)
                {
                    AudioCollection._instance.Play("ui_click");
                }

                rivalsScroll.SetActive(false);
                rankingScroll.SetActive(true);
                seasonScroll.SetActive(false);
                // The reload widget belongs to the rivals view, so it is hidden here;
                // ActivateCountDown shows it again.
                reloadWidget.gameObject.SetActive(false);

                var globalCount = 0;
                // The number of rows shown is the smaller of the ranking size and MAX_RIVALS: with
                // 4 ranked players and MAX_RIVALS 10, entries 0 to 3 show ranks 1 to 4 and entries
                // 4 to 9 are hidden.
                globalCount = Math.Min(ringsDynamicModel.global_ranking.ranking.Count, MAX_RIVALS);
                for (int i = 0; i < MAX_RIVALS; i++)
                {
                    RankingEntry entry = rankingEntries[i];
                    if (i < globalCount)
                    {
                        Zaltanix.Rings.Ranking.RingsRankingUserModel global = ringsDynamicModel.global_ranking.ranking[i];
                        entry.Init(assetProvider, _gameStaticModel, global.arena_defense, i + 1);
                        entry.gameObject.SetActive(true);
                    }
                    else
                    {
                        entry.gameObject.SetActive(false);
                    }
                }

                // A duration of zero snaps the content at once to x equal to the content's world x
                // plus 275, and y equal to -1800, with no animation.
                rankingScroll.GetComponent<ScrollRect>().content.DOAnchorPos(new Vector2(rankingScroll.GetComponent<ScrollRect>().content.transform.position.x + 275, -1800), 0);

            }
        }

        /// <summary>
        /// Does not show the reload widget itself, so callers run ActivateCountDown before it.
        /// </summary>
        public void ShowRivalsList(List<ArenaRival> rivals, bool watchDefeated = false)
        {

            if (AudioCollection._instance != null)
            {
                AudioCollection._instance.Play("ui_click");
            }

            rivalsScroll.SetActive(true);
            rankingScroll.SetActive(false);
            seasonScroll.SetActive(false);

            var loopCount = 0;
            // The same clamp as the ranking: 12 rivals with MAX_RIVALS 10 fill all ten rows, while
            // 3 rivals fill rows 0 to 2.
            loopCount = Math.Min(rivals.Count, MAX_RIVALS);
            for (int i = 0; i < MAX_RIVALS; i++)
            {
                PlayerArenaEntry entry = playerEntries[i];
                if (i < loopCount)
                {
                    ArenaRival rival = rivals[i];
                    // Each filled row gets an OpenBattleMenu handler here and ClearGrid removes
                    // it; unfilled rows are disposed and hidden.
                    entry.OnSelectedEvent += OpenBattleMenu;
                    entry.Init(assetProvider, _gameStaticModel, rival);
                    entry.gameObject.SetActive(true);
                }
                else
                {
                    entry.Dispose();
                    entry.gameObject.SetActive(false);
                }
            }
            rivalsScroll.GetComponent<ScrollRect>().content.DOAnchorPos(new Vector2(rivalsScroll.GetComponent<ScrollRect>().content.transform.position.x + 275, -1800), 0);
        }

        private void SetSeasonIcon()
        {
            // The sprite is looked up by the user's arena rank name, and the image is disabled
            // when no sprite comes back.
            seasonIcon.sprite = assetProvider.ProvideResourceByName<Sprite>(userModel.arena_rank);
            seasonIcon.enabled = seasonIcon.sprite != null;
        }

        private struct RivalInfo
        {
            List<ArenaRival> rankingRivals;
            int score;
        }

        private void SetSeasonWidget()
        {
            seasonArea.Initialize(new SeasonAreaWidgetData());
        }

        public void ShowSeasonList()
        {
            if (AudioCollection._instance != null)
            {
                AudioCollection._instance.Play("ui_click");
            }
            // seasonArea receives fresh data before the season scroll is shown.
            SetSeasonWidget();
            seasonArea.Initialize(new SeasonAreaWidgetData());

            rivalsScroll.SetActive(false);
            rankingScroll.SetActive(false);
            seasonScroll.SetActive(true);

            seasonScroll.GetComponent<ScrollRect>().content.DOAnchorPos(new Vector2(seasonScroll.GetComponent<ScrollRect>().content.transform.position.x + 275, -1800), 0);
        }

        public void LoadNewRivals()
        {
            // OnFinishRefresh receives the resulting error code.
            arenaSystem.RefreshRivals(OnFinishRefresh);
        }

        private void OnFinishRefresh(int ErrorCode)
        {
            // Any code other than ErrorCodes.None leaves the current list as it is. On success the
            // grid is cleared first, so the old rows lose their handlers before
            // InitializeAfterEnable adds new ones.
            if (ErrorCode == ErrorCodes.None)
            {
                ClearGrid();
                Initialize();
                InitializeAfterEnable();
            }
        }

        public void OpenSetDefenseMenu(bool active)
        {
            if (active)
            {
                if (AudioCollection._instance != null)
                {
                    AudioCollection._instance.Play("ui_click");
                }
                var menu = MenuProvider.GetMenu<BaseMenuUI>(TYPE_MENU.SetDefenseMenu);
                GoNextMenu(menu, false, true);
            }
        }

        private void OpenBattleMenu(ArenaRival rival)
        {
            // Ignores picks while one is already in progress.
            if (clickBlocked)
                return;

            clickBlocked = true;

            var currentArenaTickets = UserController.GetResourceAmount(Config.RESOURCE_TYPE.ARENA_TICKETS.Description());

            // With zero tickets a popup explains the shortage and no battle is prepared;
            // clickBlocked stays true until Initialize runs again.
            if (currentArenaTickets == 0)
            {
                var popTitle = LanguageWrapper.Get("NOT_INSUFICIENT_TICKETS_TITLE", LanguageSheetType.NOTIFICATIONS);
                var popMsg = LanguageWrapper.Get("NOT_INSUFICIENT_TICKETS_MSG", LanguageSheetType.NOTIFICATIONS);
                MenuProvider.EnablePopup(popTitle, popMsg);
                return;
            }
            AudioCollection._instance.Play("ui_click");
            // PrepareBattle calls OnPrepareBattle with the rival id and a game model, which are
            // passed on to the battle menu.
            arenaSystem.PrepareBattle(rival.id, OnPrepareBattle);
        }

        private void OnPrepareBattle(string rivalId, RingsGameDynamicModel gameModel)
        {
            // Configures the shared battle menu for arena mode, with the campaign flag off, before
            // navigating to it.
            battleMenu.Setup("ARENA", "Arena", rivalId, gameModel, campaing: false);
            GoNextMenu(battleMenu, false, true);
        }

        private void ClearGrid()
        {
            foreach (PlayerArenaEntry entry in playerEntries)
            {
                // Removes the handler added in ShowRivalsList and disposes every entry, whether it
                // was filled or not.
                entry.OnSelectedEvent -= OpenBattleMenu;
                entry.Dispose();
            }
        }

        public override void FreeResources()
        {
            base.FreeResources();
            // Unsubscribes before setting the field to null, so that Initialize subscribes afresh.
            userController.UnSubscribeLocal(ticketsSubscription);
            ticketsSubscription = null;
            reloadWidget.Dispose();
            seasonArenaWidget.FreeResources();
            ClearGrid();
        }

        protected override void BlockingMenu()
        {
        }

        protected override void UnBlockingMenu()
        {
        }
    }
}
