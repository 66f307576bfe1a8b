/*
 * When injected, the tower menu loads the tower's EASY level list from the static model. Each
 * Initialize reads the player's tower level, shows energy against that level's fight cost and
 * refreshes the level objects. After it is enabled, it may open the tutorial, starts a countdown
 * to the next tower season and tells DragHandler to move the camera. When the countdown ends it
 * requests a server refresh and reopens itself. A fight checks energy, builds the rival list from
 * the level's waves and hands it to the character selection menu.
 */
using System;
using System.Collections.Generic;
using zaltanix.coreserver;
using zaltanix.corebase;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.UI;
using zaltanix.kernel;
using TMPro;
using UnityEngine;
using Zenject;
using zaltanix.taskmanager;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zaltanix.Core.Game.Base.Model.Progress;
using Zaltanix.Rings.Tower.UI;
using zaltanix.coreserver.controllers;
using Zaltanix.Rings.Config;
using zaltanix.corebase.user;
using Zaltanix.ExtensionMethods;
using Zaltanix.Rings.Calls.Arena;
using Zaltanix.Rings.Calls.Battle;

namespace Zaltanix.Rings.Tower
{
    public class TowerMenu : BaseMenuUI
    {
        [Inject] private zaltanix.kernel.Kernel _kernel;
        [Inject(Id = "localplayer")] public IGameDynamicModel dynamicModel;
        [Inject] private IGameStaticModel gameModel;
        RingsGameStaticModel ringsModel;

        [Inject] TowerSystem towerSystem;
        [Inject] BattleCallsSystem battleSystem;
        [Inject] private ServerTimeController _serverTime;

        [Inject] private UserController userController;


        [SerializeField] GameObject world;
        [SerializeField] CreateLevels createLevels;

        [SerializeField] CountDown countDown;
        [SerializeField] TextMeshProUGUI timerText;

        [SerializeField] DragHandler dragHandler;

        [SerializeField] TextMeshProUGUI fightCost;

        /// <summary>
        /// Set when leaving for the rank popup so that FreeResources keeps the tower world visible
        /// behind it; Initialize clears it.
        /// </summary>
        bool nextMenuIsRank;

        /// <summary>
        /// True from the end of the countdown until the server answers; accepting the popup shows
        /// loading only while it holds.
        /// </summary>
        bool waitingForRefresh;

        /// <summary>
        /// The saved tower level, used directly as an index into levels.
        /// </summary>
        int currentLevel;

        /// <summary>
        /// All levels data
        /// </summary>
        List<ZoneLevelModel> levels;
        bool isBoss = false;

        List<ArenaRivalCharacter> rivals = new List<ArenaRivalCharacter>();

        /// <summary>
        /// Stays -1 until OnGoFight picks a level; GetLevelType compares it with currentLevel.
        /// </summary>
        int battleLevel = -1;

        public enum TOWER_LEVEL_TYPE
        {
            PAST,
            CURRENT,
            NEXT
        }

        public override void Initialize()
        {
            base.Initialize();

            world.SetActive(true);

            ProgressDynamicModel towerProgress = dynamicModel.GetProgressByTemplateId("TOWER");
            // Without tower progress, currentLevel keeps its previous value, which is 0 on the
            // first opening.
            if (towerProgress != null)
            {
                currentLevel = towerProgress.currentLevel;
            }

            //actualizar el coste
            if (userController.GetResourceAmount(Config.RESOURCE_TYPE.ENERGY.Description()) >= levels[currentLevel].cost)
            {
                // The energy count is green when it covers the cost and red otherwise: 12 energy
                // against a cost of 10 shows a green 12 followed by /10.
                fightCost.text = "<color=#19C374FF>" + userController.GetResourceAmount(Config.RESOURCE_TYPE.ENERGY.Description()) + "</color>/" + levels[currentLevel].cost;
            }
            else
            {
                fightCost.text = "<color=#C32631FF>" + userController.GetResourceAmount(Config.RESOURCE_TYPE.ENERGY.Description()) + "</color>/" + levels[currentLevel].cost;
            }



            createLevels.RefreshLevels();

            nextMenuIsRank = false;
            waitingForRefresh = false;
        }

        void RefreshCountdown(TimeSpan time)
        {
            //Time Left for next Tower
            string timeToNextChallenge = time.ToUnits();
            // Runs on each countdown tick and puts the remaining time, as unit text, into the
            // localized restart message.
            timerText.text = string.Format(LanguageWrapper.Get("BU_TOWER_RESTART_TIME", LanguageSheetType.BUILDER), timeToNextChallenge);
        }


        void OnFinishTime()
        {
            // Set before the refresh is requested, so a reply that arrives first clears it and
            // accepting the popup then shows no loading screen.
            waitingForRefresh = true;

            towerSystem.RefreshTower(OnRefreshTowerSuccess, OnRefreshTowerError);

            string popupTitle = LanguageWrapper.Get("BU_TOWER_TITLE", LanguageSheetType.BUILDER);
            string popupMeesage = LanguageWrapper.Get("BU_TOWER_TIME_FINISH", LanguageSheetType.BUILDER);
            MenuProvider.EnablePopup(popupTitle, popupMeesage, TryRefreshTowerMenu, this);
        }

        private void TryRefreshTowerMenu()
        {
            if (waitingForRefresh)
            {
                MenuProvider.LoadingOn();
            }
        }

        private void OnRefreshTowerSuccess()
        {
            MenuProvider.LoadingOff();
            waitingForRefresh = false;
            // Going back and then forward reopens the tower menu after the refresh;
            // OnRefreshTowerError takes the same steps.
            MenuProvider.GoBackMenu();
            MenuProvider.GoNextMenu(this);
        }
        private void OnRefreshTowerError()
        {
            MenuProvider.LoadingOff();
            waitingForRefresh = false;
            MenuProvider.GoBackMenu();
            MenuProvider.GoNextMenu(this);
        }

        protected override void InitializeAfterEnable()
        {
            base.InitializeAfterEnable();
            // The tutorial opens on top while the TowerTutorialComplete preference is still 0.
            if (PlayerPrefs.GetInt("TowerTutorialComplete", 0) == 0)
            {
                TowerTutorial tutorial = MenuProvider.GetMenu<TowerTutorial>(TYPE_MENU.TowerTutorialMenu);
                tutorial.InitAsRunTutorial();
                MenuProvider.GoNextMenu(tutorial);
            }
            DateTime serverTime = _serverTime.GetServerTime();

            // The next-season value is read as seconds since the Unix epoch in UTC, and the
            // countdown gets that instant minus the server time.
            DateTime dateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
            dateTime = dateTime.AddSeconds(((RingsGameDynamicModel)dynamicModel).GetTowerNextSeaon());

            // Stopping first drops any countdown left from an earlier opening before it is set
            // again with new callbacks.
            countDown.Stop();
            countDown.Init(dateTime - serverTime, RefreshCountdown, OnFinishTime);
            countDown.StartCountDown();
            dragHandler.RefreshTowerPosition();//refresh the camera if necesary
        }

        public override void FreeResources()
        {
            base.FreeResources();

            // Stopping, resetting with null callbacks and removing the tick listener stop the
            // countdown from calling this menu while it is hidden.
            countDown.Stop();
            countDown.Init(new TimeSpan(), null, null);
            countDown.RemoveOnTickListener(RefreshCountdown);

            if (!nextMenuIsRank)
            {
                world.SetActive(false);
            }
        }

        public void GoMainMenu()
        {
            // Leaves the tower by loading the Game_Rings scene through the kernel, then hides this
            // menu.
            SceneModel targetScene;
            targetScene = _kernel.settings.GetSceneByName("Game_Rings");

            _kernel.EnterScene(targetScene);
            Hide();
        }

        /// <summary>
        /// Zenject calls this after injection, so gameModel is already set when it is cast and the
        /// level list is built.
        /// </summary>
        [Inject]
        public void Setup()
        {
            ringsModel = (RingsGameStaticModel)gameModel;

            ConfigureLevelMenu();
        }

        void ConfigureLevelMenu()
        {
            //Validate the Level and Set values

            var keys = ringsModel.GetZoneLevelModelKeysByZoneAndDifficult("TOWER",
                "EASY".ToEnum(RingsGameStaticModel.DIFFICULT_TYPE.EASY));

            // Rebuilt from scratch; empty keys are skipped with a warning, so indexes follow the
            // order of the non-empty keys, and an empty second key puts the third key's level at
            // index 1.
            levels = new List<ZoneLevelModel>();

            //Add all level from Config with Key
            foreach (var item in keys)
            {
                if (!string.IsNullOrEmpty(item))
                {
                    levels.Add(ringsModel.GetZoneLevelModel(item));
                }
                else
                {
                    Debug.LogWarning("#TowerMenu# Empty zone detected");
                }
            }
        }

        void SetEnemies(int level)
        {
            // characters holds the ids already added, so each character appears once, at the level
            // from its first wave: waves [A, B] and [A, C] give rivals A, B and C.
            List<string> characters = new List<string>();
            rivals = new List<ArenaRivalCharacter>();
            for (int j = 0; j < levels[level].GetWavesData().Count; j++)
            {
                for (int i = 0; i < levels[level].GetWavesData()[j].waveCharacters.Length; i++)
                {
                    if (!characters.Contains(levels[level].GetWavesData()[j].waveCharacters[i]))
                    {
                        ArenaRivalCharacter character = new ArenaRivalCharacter();
                        character.staticId = levels[level].GetWavesData()[j].waveCharacters[i];
                        RingsCharacterStaticModel characterModel = (RingsCharacterStaticModel)gameModel.GetCharacter(character.staticId);
                        if (characterModel == null)
                        {
                            Debug.LogError(character.staticId + " NOT FOUND !");
                        }
                        character.rarity = gameModel.GetCharacter(character.staticId).rarity;
                        // waveLevels is read at the same index as waveCharacters and parsed as an
                        // integer.
                        character.level = int.Parse(levels[level].GetWavesData()[j].waveLevels[i]);
                        rivals.Add(character);
                        characters.Add(levels[level].GetWavesData()[j].waveCharacters[i]);
                    }
                }
            }
        }

        public void OnGoFight(int level = -1)
        {
            // -1 means fight the player's current level; any other value picks that level index.
            if (level == -1)
            {
                battleLevel = currentLevel;
            }
            else
            {
                battleLevel = level;
            }
            //CHECK ENERGIE
            int missingEnergie = levels[battleLevel].cost - userController.GetResourceAmount(Config.RESOURCE_TYPE.ENERGY.Description());
            if (missingEnergie > 0)
            {
                AudioCollection._instance.Play("ui_error");
                //error no tienes suficiente enegias
                string popupTitle = LanguageWrapper.Get("NOT_INSUFICIENT_ENERGY_TITLE", LanguageSheetType.NOTIFICATIONS);
                string popupMeesage = LanguageWrapper.Get("NOT_INSUFICIENT_ENERGY_MSG", LanguageSheetType.NOTIFICATIONS);
                MenuProvider.EnablePopup(popupTitle, popupMeesage, null, this);
            }
            else
            {
                // rivals is rebuilt for this level before it goes to the selection menu with zone
                // TOWER and the level id.
                SetEnemies(battleLevel);
                AudioCollection._instance.Play("ui_click");
                BattleCharacterSelectionMenu menu = MenuProvider.GetMenu<BattleCharacterSelectionMenu>(TYPE_MENU.BattleCharacterSelectionMenuUI);
                menu.SetupTower("TOWER", levels[battleLevel].id, rivals);
                GoNextMenu(menu, false, true);
            }
        }

        /// <summary>
        /// With currentLevel 5, a battleLevel of 7 gives NEXT and 3 gives PAST.
        /// </summary>
        public TOWER_LEVEL_TYPE GetLevelType()
        {
            if (battleLevel == currentLevel)
            {
                return TOWER_LEVEL_TYPE.CURRENT;
            }
            else if (battleLevel > currentLevel)
            {
                return TOWER_LEVEL_TYPE.NEXT;
            }
            else
            {
                return TOWER_LEVEL_TYPE.PAST;
            }
        }


        public void OpenRulesPopup()
        {
            AudioCollection._instance.Play("ui_click");
            MenuProvider.GoNextMenu(MenuProvider.GetMenu<RulesPopup>(TYPE_MENU.RulesPopup));
        }
        public void OpenRankPopup()
        {
            AudioCollection._instance.Play("ui_click");
            nextMenuIsRank = true;
            MenuProvider.GoNextMenu(MenuProvider.GetMenu<TowerRankPopup>(TYPE_MENU.TowerRankPopup));
        }

        protected override void BlockingMenu()
        {

        }
        protected override void UnBlockingMenu()
        {

        }
    }
}
