/*
 * Drives a chapter screen that lists a zone's levels on a scrolling map, lets the player pick a
 * difficulty and a level, shows that level's energy cost, enemies and rewards, and sends the
 * player on to character selection for battle. Setup or SetData loads per-difficulty level counts
 * and saved progress and works out the furthest unlocked difficulty and level. SetDifficulty then
 * rebuilds the map through ConfigureLevelMenu and SetupLevel, while SetSelectedLevel refreshes the
 * detail panels. Widget data made while the object is inactive is queued and applied in
 * InitializeAfterEnable, which also starts the boss countdown. SaveLastLevel records the selection
 * per zone, and in two static flags, before the menu is left.
 */
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Base.Model.Progress;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.Calls.Arena;
using Zaltanix.Rings.Config;
using Zaltanix.Rings.UI.Tutorial;
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.coreserver.controllers;
using DG.Tweening;
using DoozyUI;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Zaltanix.ExtensionMethods;
using static Zaltanix.Rings.UI.ConfigResources;
using static ConfigGeneral;

namespace Zaltanix.Rings.UI
{
    /// <summary>
    /// Menu state lives in instance fields that FreeResources resets, except the per-zone memory in
    /// lastLevelsSelected and the two static flags.
    /// </summary>
    public class ChapterMenuUI : BaseMenuUI
    {
        /// <summary>
        /// Used only for its boss island manager in DoBossMode.
        /// </summary>
        [Inject] private BuildingConstructorManager buildingManager;

        public GameObject countDownGO;
        public TextMeshProUGUI textCountDown;
        public CountDown countDown;

        [Inject] private IGameStaticModel gameModel;
        [Inject] private UserController userController;
        [Inject] private IAssetProvider assetProvider;
        /// <summary>
        /// Both this field and player receive the binding registered with the id localplayer. This
        /// one is read for progress records, and player for the owned-character lookup.
        /// </summary>
        [InjectAttribute(Id = "localplayer")] public IGameDynamicModel dynamicModel;
        /// <summary>
        /// Cast of gameModel, set in OnInject. It supplies zone level keys, level models and ring
        /// models.
        /// </summary>
        private RingsGameStaticModel ringsModel;
        public Button playButton;

        [SerializeField] private TextMeshProUGUI chapterNameText;
        [SerializeField] private TextMeshProUGUI chapterDescriptionText;
        [SerializeField] private GameObject mapPrefab;
        [SerializeField] private GameObject scrollGrid;
        [SerializeField] private Color completedLevelColor;
        [SerializeField] private Color currentLevelColor;
        [SerializeField] private Color lockedLevelColor;
        [SerializeField] private SelectedLevelIconWidget selectedLevelIconWidget;
        [SerializeField] private DifficultyButtonWidget easyButton;
        [SerializeField] private DifficultyButtonWidget normalButton;
        [SerializeField] private DifficultyButtonWidget hardButton;
        [SerializeField] private TextMeshProUGUI currentEnergyText;
        [SerializeField] private TextMeshProUGUI costEnergyText;
        [SerializeField] private Color redColor;
        [SerializeField] private Color greenColor;
        [SerializeField] private ButtonWidget enemySlotWidget;
        [SerializeField] private GameObject enemiesGrid;
        [SerializeField] private ButtonWidget characterRewardWidget;
        [SerializeField] private ButtonWidget itemRewardWidget;
        [SerializeField] private GameObject rewardsGrid;
        [SerializeField] private GameObject progressNormal;
        [SerializeField] private TextMeshProUGUI levelSelectedNumberText;
        [SerializeField] private TextMeshProUGUI levelSelectedNameText;
        [SerializeField] private GameObject selectDifficultyText;

        [Inject] private ServerTimeController serverTime;
        /// <summary>
        /// Base y offset that RepositionGrid adds before the per-level scroll distance.
        /// </summary>
        public float repositionDeltaY;
        [InjectAttribute(Id = "localplayer")] public IGameDynamicModel player;

        /// <summary>
        /// Pooled slot widgets. SetEnemies and SetRewards grow them on demand and hide them instead
        /// of destroying them, so the next selection reuses them.
        /// </summary>
        [SerializeField] private List<ButtonWidget> enemiesSlot = new List<ButtonWidget>();
        [SerializeField] private List<ButtonWidget> rewardscharactersSlot = new List<ButtonWidget>();
        [SerializeField] private List<ButtonWidget> rewardsItemsSlot = new List<ButtonWidget>();

        /// <summary>
        /// Map widgets in the scroll grid. SetupLevel reads index 0 before adding any, so the first
        /// map has to be present already. Map 0 holds level indices 0 to 4, and each later map k
        /// holds 4k+1 to 4k+4.
        /// </summary>
        public List<LevelMapWidget> levelMapList = new List<LevelMapWidget>();

        /// <summary>
        /// Button currently shown as SELECTED. SetDifficulty sets it back to UNLOCKED before
        /// selecting the new one.
        /// </summary>
        private DifficultyButtonWidget currentDifficultyButton;

        private BattleEditorMenu battleEditorMenu;
        private BattleCharacterSelectionMenu battleCharacterSelectionMenu;

        /// <summary>
        /// Chapter key used as the prefix for text keys and progress template ids, for boss lookups
        /// and backgrounds, and as the key of lastLevelsSelected.
        /// </summary>
        private string zoneKey;

        /// <summary>
        /// Difficulty whose levels are on the map. Only SetDifficulty, the keepLastLevel branch of
        /// InitializeCurrentLevel and FreeResources assign it.
        /// </summary>
        private RingsGameStaticModel.DIFFICULT_TYPE difficulty;
        /// <summary>
        /// Highest difficulty the player may choose. InitializeCurrentLevel resets it to EASY and
        /// raises it to MEDIUM once every EASY level is done.
        /// </summary>
        private RingsGameStaticModel.DIFFICULT_TYPE maxDifficulty = RingsGameStaticModel.DIFFICULT_TYPE.MEDIUM;

        /// <summary>
        /// Level models for the current difficulty, indexed by the same level index as the map
        /// buttons and selectedLevel.
        /// </summary>
        private List<ZoneLevelModel> levels = new List<ZoneLevelModel>();
        /// <summary>
        /// Index of the level whose details are shown. SetSelectedLevel ignores calls with the same
        /// value, so the panels are rebuilt only on a real change.
        /// </summary>
        private int selectedLevel;
        private int currentLevel;
        /// <summary>
        /// Both arrays are indexed by the difficulty cast to int, and GetLevelsAndProgress fills
        /// slots 0, 1 and 2 for EASY, MEDIUM and HARD. A slot whose progress record is missing
        /// keeps its old value until FreeResources replaces the arrays.
        /// </summary>
        private int[] levelsByDifficulty = new int[3];
        private int[] progressByDifficulty = new int[3];

        /// <summary>
        /// Static, so it is shared by every instance. When true, InitializeCurrentLevel reopens the
        /// remembered difficulty and level instead of the furthest unlocked one.
        /// </summary>
        public static bool keepLastLevel = false;
        private bool isTemple;
        private bool isBoss;
        private int lastPlayedLevel;
        private RingsGameStaticModel.DIFFICULT_TYPE lastPlayedDifficulty;
        /// <summary>
        /// Frontier recorded by InitializeCurrentLevel before any remembered selection is applied.
        /// SaveLastLevel compares the selection against it.
        /// </summary>
        private int maxAvailableLevel;
        private RingsGameStaticModel.DIFFICULT_TYPE maxAvailableDifficulty;
        /// <summary>
        /// Static flag that SaveLastLevel sets when the last EASY level of an unfinished non-temple
        /// chapter is chosen. GoToBattle clears it just before that save.
        /// </summary>
        public static bool changeChapterIfVictory;

        /// <summary>
        /// Distinct enemies of the selected level, built by SetEnemies and passed by GoToBattle to
        /// the battle selection menu.
        /// </summary>
        private List<ArenaRivalCharacter> rivals = new List<ArenaRivalCharacter>();

        /// <summary>
        /// Per-zone memory of the last selection. It survives FreeResources, and Setup(string)
        /// reads it back when the same zone is reopened.
        /// </summary>
        private Dictionary<string, lastLevelSelected> lastLevelsSelected = new Dictionary<string, lastLevelSelected>();

        /// <summary>
        /// Snapshot of keepLastLevel, the difficulty and the level index, saved for one zone by
        /// SaveLastLevel.
        /// </summary>
        public struct lastLevelSelected
        {
            public bool keepLastLevel;
            public RingsGameStaticModel.DIFFICULT_TYPE lastPlayedDifficulty;
            public int lastPlayedLevel;

            public lastLevelSelected(bool keep, RingsGameStaticModel.DIFFICULT_TYPE diff, int lvl)
            {
                this.keepLastLevel = keep;
                this.lastPlayedDifficulty = diff;
                this.lastPlayedLevel = lvl;
            }
        }

        /// <summary>
        /// Widget data waiting for the menu to become active. A later entry for the same widget
        /// replaces the earlier one, and InitializeAfterEnable applies the entries and then empties
        /// the dictionary.
        /// </summary>
        public Dictionary<ButtonWidget, ButtonWidgetData> buttonsToInitialize = new Dictionary<ButtonWidget, ButtonWidgetData>();
        [SerializeField] private List<BackgroundSprites> background = new List<BackgroundSprites>();

        [SerializeField] private Image leftBackground;
        [SerializeField] private Image rightBackground;

        /// <summary>
        /// Inspector entry pairing a chapter id with its two background sprites. SetBackground
        /// compares chapterId with zoneKey.
        /// </summary>
        [Serializable]
        public struct BackgroundSprites
        {
            public string chapterId;
            public Sprite leftBackground;
            public Sprite rightBackground;
        }

        /// <summary>
        /// Zenject runs this after filling the injected fields, so gameModel is available for the
        /// cast. An incompatible static model makes the cast throw.
        /// </summary>
        [Inject]
        private void OnInject()
        {
            ringsModel = (RingsGameStaticModel)gameModel;
        }

        public override void Initialize()
        {
            base.Initialize();
            ConfigureButton();
        }

        /// <summary>
        /// Listeners are cleared first, so repeated Initialize calls leave a single handler. If a
        /// DoozyUI UIButton sits on the same object, its click handler is added after this one, so
        /// both run on each click.
        /// </summary>
        private void ConfigureButton()
        {
            if (playButton != null)
            {
                playButton.onClick.RemoveAllListeners();
                playButton.onClick.AddListener(ExecuteButtonClick);

                UIButton uiPlayButton = playButton.GetComponent<UIButton>();
                if (uiPlayButton != null)
                {
                    playButton.onClick.AddListener(uiPlayButton.ExecuteButtonClick);
                }
            }
        }

        /// <summary>
        /// When the UIButton plays a punch-scale animation, GoToBattle is handed to LaunchFunction
        /// together with that duration. Otherwise the battle flow starts at once.
        /// </summary>
        protected void ExecuteButtonClick()
        {
            AudioCollection._instance.Play("ui_click");
            float playAnimDuration = 0;
            UIButton uiButton = playButton.GetComponent<UIButton>();
            if (uiButton != null && uiButton.onClickAnimationSettings.punchScaleEnabled)
            {
                playAnimDuration = uiButton.onClickAnimationSettings.punchScaleDuration;
                LaunchFunction(playAnimDuration, GoToBattle);
            }
            else
            {
                GoToBattle();
            }
        }

        /// <summary>
        /// Applies the widget data queued while the object was inactive, then swaps in a fresh
        /// dictionary instead of changing the one being iterated. Boss mode is updated last.
        /// </summary>
        protected override void InitializeAfterEnable()
        {
            base.InitializeAfterEnable();
            foreach (ButtonWidget b in buttonsToInitialize.Keys)
            {
                b.Initialize(buttonsToInitialize[b]);
            }
            buttonsToInitialize = new Dictionary<ButtonWidget, ButtonWidgetData>();

            DoBossMode();
        }

        /// <summary>
        /// Entry point with an explicit level. The level is one-based, so level 3 becomes index 2.
        /// keepLastLevel is forced true so that InitializeCurrentLevel selects exactly this level
        /// and difficulty.
        /// </summary>
        public void Setup(ConfigGeneral.LevelInfo _levelInfo)
        {
            lastPlayedLevel = _levelInfo.level - 1;
            keepLastLevel = true;
            lastPlayedDifficulty = _levelInfo.difficult;
            zoneKey = _levelInfo.chapterKey.ToString();
            // Temple and boss modes come from a case-insensitive substring match on the chapter
            // key.
            isTemple = zoneKey.ToUpper().Contains("TEMPLE");
            isBoss = zoneKey.ToUpper().Contains("BOSS");
            SetupAll();
        }

        /// <summary>
        /// Restores this zone's saved selection when one exists. Otherwise it starts with no
        /// remembered level, EASY and index 0, so the frontier gets selected.
        /// </summary>
        public void Setup(string zoneKey)
        {
            isTemple = zoneKey.ToUpper().Contains("TEMPLE");
            isBoss = zoneKey.ToUpper().Contains("BOSS");
            this.zoneKey = zoneKey;
            if (lastLevelsSelected.ContainsKey(zoneKey))
            {
                lastPlayedLevel = lastLevelsSelected[zoneKey].lastPlayedLevel;
                keepLastLevel = lastLevelsSelected[zoneKey].keepLastLevel;
                lastPlayedDifficulty = lastLevelsSelected[zoneKey].lastPlayedDifficulty;
            }
            else
            {
                lastPlayedLevel = 0;
                keepLastLevel = false;
                lastPlayedDifficulty = RingsGameStaticModel.DIFFICULT_TYPE.EASY;
            }
            SetupAll();
        }

        /// <summary>
        /// Order matters. Counts and progress must be loaded before InitializeCurrentLevel computes
        /// the frontier, and ConfigureLevelMenu runs afterwards to rebuild the map with whatever
        /// difficulty ended up in this.difficulty.
        /// </summary>
        private void SetupAll()
        {
            battleCharacterSelectionMenu = MenuProvider.GetMenu<BattleCharacterSelectionMenu>(TYPE_MENU.BattleCharacterSelectionMenuUI);
            chapterNameText.text = LanguageWrapper.Get("CH_" + zoneKey + "_NAME", LanguageSheetType.CHAPTERS);
            chapterDescriptionText.text = LanguageWrapper.Get("CH_" + zoneKey + "_DESCRIPTION", LanguageSheetType.CHAPTERS);
            // Baseline for SetDifficulty, which demotes this button before selecting the new one.
            currentDifficultyButton = easyButton;
            GetLevelsAndProgress();
            InitializeCurrentLevel();
            ConfigureLevelMenu();
            currentEnergyText.text = userController.GetResourceAmount(Config.RESOURCE_TYPE.ENERGY.Description()) + "";
            SetBackground();
        }

        /// <summary>
        /// The countdown is shown only for boss chapters. If the chapter has a boss id, an active
        /// boss gets a countdown to its finish date and an inactive one sends the player straight
        /// back. An empty id leaves the countdown object visible without starting it.
        /// </summary>
        private void DoBossMode()
        {
            countDownGO.SetActive(isBoss);
            if (!isBoss)
                return;

            string bossId = buildingManager.bossIslandManager.GetBossIdByChapter(zoneKey);
            if (!string.IsNullOrEmpty(bossId))
            {
                DateTime servertime = serverTime.GetServerTime();
                bool isBossActive = buildingManager.bossIslandManager.IsActiveBoss(bossId);
                DateTime finishDate = buildingManager.bossIslandManager.GetFinishDate(bossId);
                // Remaining time is the finish date minus server time. A finish date 45 minutes
                // after server time gives a 45-minute countdown.
                TimeSpan timeTofinish = finishDate.Subtract(servertime);
                if (isBossActive)
                    InitCountDown(timeTofinish);
                else
                    Restart();
            }
        }

        /// <summary>
        /// Shows the starting value at once and stops any previous run before re-initialising. It
        /// then ticks through UpdateLabel and calls Restart when the time runs out.
        /// </summary>
        public void InitCountDown(TimeSpan _time)
        {
            textCountDown.text = _time.ToUnits();
            countDown.Stop();
            countDown.Init(_time, UpdateLabel, Restart);
            countDown.StartCountDown();
        }

        /// <summary>
        /// Called when the boss countdown ends or the boss is inactive. Leaving through GoBackMenu
        /// also saves the selection.
        /// </summary>
        private void Restart()
        {
            GoBackMenu();
        }

        private void UpdateLabel(TimeSpan time)
        {
            textCountDown.text = time.ToUnits();
        }

        /// <summary>
        /// Each progress record's currentLevel acts as the count of finished levels, which is also
        /// the index of the next playable level. The three template ids are the chapter key plus
        /// _EASY, _MEDIUM or _HARD.
        /// </summary>
        private void GetLevelsAndProgress()
        {
            // EASY
            levelsByDifficulty[0] = ringsModel.GetZoneLevelModelKeysByZoneAndDifficult(zoneKey, RingsGameStaticModel.DIFFICULT_TYPE.EASY).Count;
            ProgressDynamicModel progress = dynamicModel.GetProgressByTemplateId(zoneKey + "_EASY");
            if (progress != null)
            {
                progressByDifficulty[0] = progress.currentLevel;
            }
            // MEDIUM
            levelsByDifficulty[1] = ringsModel.GetZoneLevelModelKeysByZoneAndDifficult(zoneKey, RingsGameStaticModel.DIFFICULT_TYPE.MEDIUM).Count;
            progress = dynamicModel.GetProgressByTemplateId(zoneKey + "_MEDIUM");
            if (progress != null)
            {
                progressByDifficulty[1] = progress.currentLevel;
            }
            // HARD
            levelsByDifficulty[2] = ringsModel.GetZoneLevelModelKeysByZoneAndDifficult(zoneKey, RingsGameStaticModel.DIFFICULT_TYPE.HARD).Count;
            progress = dynamicModel.GetProgressByTemplateId(zoneKey + "_HARD");
            if (progress != null)
            {
                progressByDifficulty[2] = progress.currentLevel;
            }

            // Overall completion across all three difficulties, HARD included. With 10 levels each
            // and progress 5, 0 and 0 this is 5/30, about 0.167, shown as 16% because the int cast
            // truncates.
            float amount = (float)(progressByDifficulty[0] + progressByDifficulty[1] + progressByDifficulty[2]) / (float)(levelsByDifficulty[0] + levelsByDifficulty[1] + levelsByDifficulty[2]);
            // The bar and its label are found by child name, so these object names must stay as
            // written.
            Image currentProgress = progressNormal.transform.Find("CurrentProgressImage").GetComponent<Image>();
            currentProgress.fillAmount = amount;
            currentProgress.transform.Find("CurrentProgressValueText").GetComponent<TextMeshProUGUI>().text = (int)(amount * 100) + "%";
        }

        /// <summary>
        /// Works out the furthest unlocked point. EASY is always unlocked, MEDIUM unlocks when EASY
        /// progress equals the EASY level count, and play moves to MEDIUM only if it already has
        /// progress. For example, 12 EASY levels with EASY progress 12 and MEDIUM progress 2 give
        /// MEDIUM at index 2. With MEDIUM progress 0 it stays on EASY with currentLevel 12, which
        /// SetDifficulty later clamps to 11.
        /// </summary>
        private void InitializeCurrentLevel()
        {
            easyButton.SetState(DifficultyButtonWidget.DIFFICULTY_BUTTON_STATE.UNLOCKED);
            maxDifficulty = RingsGameStaticModel.DIFFICULT_TYPE.EASY;

            currentLevel = progressByDifficulty[(int)RingsGameStaticModel.DIFFICULT_TYPE.EASY];
            RingsGameStaticModel.DIFFICULT_TYPE currentDifficulty = RingsGameStaticModel.DIFFICULT_TYPE.EASY;

            if (currentLevel == levelsByDifficulty[(int)RingsGameStaticModel.DIFFICULT_TYPE.EASY])
            {
                // The unlock popup is gated by a stored preference, so it appears once rather than
                // on every visit to a finished chapter.
                if (FirstTimeNewDifficulty())
                {
                    TutorialPopupController tutorialPopup = MenuProvider.GetMenu<TutorialPopupController>(TYPE_MENU.TutorialPopup);

                    tutorialPopup.Init(
                        LanguageWrapper.Get("BU_NEW_DIFFICULTY_TITLE", LanguageSheetType.BUILDER),
                        LanguageWrapper.Get("BU_NEW_DIFFICULTY_DESCRIPTION", LanguageSheetType.BUILDER),
                        true);
                    tutorialPopup.Show();
                }

                maxDifficulty = RingsGameStaticModel.DIFFICULT_TYPE.MEDIUM;
                if (progressByDifficulty[(int)maxDifficulty] > 0)
                {
                    currentDifficulty = maxDifficulty;
                    currentLevel = progressByDifficulty[(int)RingsGameStaticModel.DIFFICULT_TYPE.MEDIUM];

                }
                normalButton.SetState(DifficultyButtonWidget.DIFFICULTY_BUTTON_STATE.UNLOCKED);

            }

            // The frontier is stored before the remembered selection overrides currentLevel, so
            // SaveLastLevel can tell whether the player moved away from it.
            maxAvailableLevel = currentLevel;
            maxAvailableDifficulty = maxDifficulty;
            // Setting selectedLevel here makes SetupLevel fill the panels for this index, and the
            // later SetSelectedLevel call with the same value does nothing.
            selectedLevel = currentLevel;

            // SetDifficulty selects its own clamped progress level, so the remembered level is
            // applied afterwards and wins. difficulty is assigned first so that it holds even when
            // SetDifficulty makes no change, as for HARD or a locked MEDIUM.
            if (keepLastLevel)
            {
                currentLevel = lastPlayedLevel;
                difficulty = lastPlayedDifficulty;

                SetDifficulty(lastPlayedDifficulty);
                SetSelectedLevel(lastPlayedLevel);
                RepositionGrid(lastPlayedLevel);

            }
            else
            {
                SetDifficulty(currentDifficulty);
                SetSelectedLevel(selectedLevel);
            }
        }

        /// <summary>
        /// Rebuilds the level list for this.difficulty from the zone's level keys, skipping empty
        /// keys with a warning, then lays out one map button per level. A skipped key shifts every
        /// later level down one index.
        /// </summary>
        private void ConfigureLevelMenu()
        {
            List<string> zoneKeys = ringsModel.GetZoneLevelModelKeysByZoneAndDifficult(zoneKey, difficulty);
            ProgressDynamicModel progressdModel = dynamicModel.GetProgressByTemplateId(zoneKey + difficulty);

            levels = new List<ZoneLevelModel>();
            foreach (string zonekey in zoneKeys)
            {

                if (!string.IsNullOrEmpty(zonekey))
                {
                    levels.Add(ringsModel.GetZoneLevelModel(zonekey));

                }
                else
                {
                    Debug.LogWarning("#LevelMenu# Empty zone detected");
                }

            }

            for (int i = 0; i < levels.Count; i++)
            {
                SetupLevel(i);

            }

        }

        /// <summary>
        /// Places this level index on the map and colours it by progress. Below the difficulty's
        /// progress the level is completed, at the progress value it is the current level, and
        /// above it is locked and gets no click callback. If the index is the selected level, the
        /// detail panels are refreshed as well.
        /// </summary>
        private void SetupLevel(int index)
        {

            // A new map is appended once the index passes four per existing map. With one map,
            // index 5 is the first to create another; with two maps, index 9 does.
            if (index > levelMapList.Count * 4)
            {

                LevelMapWidget levelmap = Instantiate(mapPrefab, scrollGrid.transform).GetComponent<LevelMapWidget>();
                levelmap.transform.localScale = Vector3.one;
                levelmap.firstWidget = false;
                levelmap.active = false;
                levelmap.HideAll();
                levelMapList.Add(levelmap);
            }

            // (index - 1) / 4 is integer division truncating toward zero, so the ceiling never
            // rounds up. Index 0 gives map 0; index 4 gives map 0 at button 4; index 5 gives map 1
            // at button 1; index 8 gives map 1 at button 4.
            int mapPosition = Mathf.Clamp(Mathf.CeilToInt((index - 1) / 4), 0, levelMapList.Count);
            int buttonPosition = index - mapPosition * 4;
            EnterLevelWidget element = levelMapList[mapPosition].GetEnterLevelWidget(buttonPosition);
            if (index < progressByDifficulty[(int)difficulty])
            {
                element.Setup(index, SetSelectedLevel, completedLevelColor);
            }
            else if (index == progressByDifficulty[(int)difficulty])
            {
                element.Setup(index, SetSelectedLevel, currentLevelColor);
            }
            else
            {
                element.Setup(index, null, lockedLevelColor);
            }

            // Finds the highest-indexed active map, or 0 when no map after the first is active. It
            // is read before this level's map is activated below.
            int maxActiveIndex = 0;
            for (int i = 1; i < levelMapList.Count; i++)
            {
                if (i > maxActiveIndex && levelMapList[i].gameObject.activeSelf)
                {
                    maxActiveIndex = i;
                }
            }

            if (index == selectedLevel)
            {
                selectedLevelIconWidget.Configure(element.gameObject, element.IsLeft(), levelMapList[maxActiveIndex].transform);
                SetEnergyCost();
                SetEnemies();
                SetRewards();
                SetLevelName(index);
            }

            // Activation comes last, so after ClearMap a map reappears only once a level has been
            // placed on it.
            levelMapList[mapPosition].gameObject.SetActive(true);

        }

        /// <summary>
        /// Moves the selection marker and refreshes every detail panel for the index. The levels
        /// for the current difficulty must already be loaded, because every panel reads
        /// levels[selectedLevel].
        /// </summary>
        private void SetSelectedLevel(int index)
        {
            if (selectedLevel != index)
            {
                selectedLevel = index;
                // Uses the same map and button arithmetic as SetupLevel, so the marker lands on
                // the button where that level was placed.
                int mapPosition = Mathf.Clamp(Mathf.CeilToInt((index - 1) / 4), 0, levelMapList.Count);
                int buttonPosition = index - mapPosition * 4;
                EnterLevelWidget element = levelMapList[mapPosition].GetEnterLevelWidget(buttonPosition);

                int maxActiveIndex = 0;
                for (int i = 1; i < levelMapList.Count; i++)
                {
                    if (i > maxActiveIndex && levelMapList[i].gameObject.activeSelf)
                    {
                        maxActiveIndex = i;
                    }
                }

                selectedLevelIconWidget.Configure(element.gameObject, element.IsLeft(), levelMapList[maxActiveIndex].transform);
                SetEnergyCost();
                SetEnemies();
                SetRewards();
                SetLevelName(index);
            }
        }

        /// <summary>
        /// Each grid cell is one map of four levels, so the grid moves a quarter of a cell plus
        /// spacing per level. With cell height 800, spacing 40 and index 6, the target y is
        /// repositionDeltaY plus 1260, tweened over half a second.
        /// </summary>
        private void RepositionGrid(int index)
        {
            RectTransform rt = scrollGrid.GetComponent<RectTransform>();
            GridLayoutGroup gridLayout = scrollGrid.GetComponent<GridLayoutGroup>();
            Vector3 pos = rt.anchoredPosition;
            pos.y = repositionDeltaY + index * (gridLayout.cellSize.y + gridLayout.spacing.y) / 4f;
            rt.DOAnchorPos(pos, 0.5f).SetEase(Ease.InOutQuad);

        }

        /// <summary>
        /// Collects each distinct character id across all waves in first-seen order, taking the
        /// level paired with its first appearance, then fills the pooled slots. For example, waves
        /// [a, b] and [b, c] give rivals a, b, c, with b's level taken from the first wave.
        /// </summary>
        private void SetEnemies()
        {
            List<string> enemies = new List<string>();
            rivals = new List<ArenaRivalCharacter>();

            for (int i = 0; i < levels[selectedLevel].GetWavesData().Count; i++)
            {
                for (int j = 0; j < levels[selectedLevel].GetWavesData()[i].waveCharacters.Length; j++)
                {
                    if (!enemies.Contains(levels[selectedLevel].GetWavesData()[i].waveCharacters[j]))
                    {
                        ArenaRivalCharacter arc = new ArenaRivalCharacter();
                        arc.staticId = levels[selectedLevel].GetWavesData()[i].waveCharacters[j];

                        Rings.RingsCharacter.RingsCharacterStaticModel m = (Rings.RingsCharacter.RingsCharacterStaticModel)gameModel.GetCharacter(arc.staticId);
                        if (m == null)
                        {
                            Debug.LogError(arc.staticId + " NOT FOUND !");
                        }

                        arc.rarity = gameModel.GetCharacter(arc.staticId).rarity;
                        // waveLevels runs parallel to waveCharacters and holds numbers as strings.
                        // int.Parse throws on a non-numeric entry.
                        arc.level = int.Parse(levels[selectedLevel].GetWavesData()[i].waveLevels[j]);
                        rivals.Add(arc);

                        enemies.Add(levels[selectedLevel].GetWavesData()[i].waveCharacters[j]);
                    }
                }
            }

            // All slots are hidden first, so leftovers from a level with more enemies do not stay
            // visible.
            for (int i = 0; i < enemiesSlot.Count; i++)
            {
                enemiesSlot[i].gameObject.SetActive(false);
            }

            for (int i = 0; i < enemies.Count; i++)
            {
                if (enemiesSlot.Count < i + 1)
                {
                    ButtonWidget slotButton;
                    slotButton = Instantiate(enemySlotWidget, enemiesGrid.transform);
                    enemiesSlot.Add(slotButton);
                }
                enemiesSlot[i].gameObject.SetActive(true);

                Rings.RingsCharacter.RingsCharacterStaticModel model = (Rings.RingsCharacter.RingsCharacterStaticModel)gameModel.GetCharacter(enemies[i]);
                // The icon is looked up by the character's view, not by its id.
                Sprite iconCharacter = assetProvider.ProvideResourceByName<Sprite>(ConfigResources.GetIconCharacter(model.view, TYPE_ICON.HEXAGON));
                if (iconCharacter == null)
                {
                    Debug.LogError("#ChapterMenuUI# The assetprovider couldn't find the icon " + ConfigResources.GetIconCharacter(enemies[i], TYPE_ICON.HEXAGON));
                }

                // While the menu is inactive, Initialize is deferred through buttonsToInitialize,
                // and the latest data for a slot wins.
                if (this.gameObject.activeInHierarchy)
                {
                    enemiesSlot[i].Initialize(new ButtonWidgetData(null, iconCharacter, string.Empty, model.id, OnClickEnemy));
                }
                else
                {
                    if (buttonsToInitialize.ContainsKey(enemiesSlot[i]))
                    {
                        buttonsToInitialize[enemiesSlot[i]] = new ButtonWidgetData(null, iconCharacter, string.Empty, model.id, OnClickEnemy);
                    }
                    else
                    {
                        buttonsToInitialize.Add(enemiesSlot[i], new ButtonWidgetData(null, iconCharacter, string.Empty, model.id, OnClickEnemy));
                    }
                }

            }
        }

        /// <summary>
        /// Looks up whether the player owns this character and passes that owned instance id, or
        /// null, to the character menu. The selection is saved first so that returning restores it.
        /// Character reward slots use this handler too.
        /// </summary>
        private void OnClickEnemy(string _idChar)
        {
            RingsGameDynamicModel dm = (RingsGameDynamicModel)player;
            Rings.RingsCharacter.RingsCharacterModel rcm = dm.characterWarehouse.Find(_idChar);
            string idCharacterOwned = rcm != null ? rcm.Id : null;

            SaveLastLevel();

            OneCharMenuUI oneCharacterMenu = MenuProvider.GetMenu<OneCharMenuUI>(TYPE_MENU.OneCharMenuUI);
            oneCharacterMenu.SetCharacterId(_idChar, idCharacterOwned, true);
            oneCharacterMenu.chapterId = zoneKey;
            GoNextMenu(oneCharacterMenu, false, true);
        }

        private void OnClickReward(string _idItem)
        {
            AudioCollection._instance.Play("ui_click");
            MenuProvider.EnableItemInfoPopup(_idItem, null, this);
        }

        /// <summary>
        /// Makes two passes over the same grid. Each character reward is moved to the front and
        /// each item reward to the back, so characters always come before items. Characters appear
        /// in reverse array order, because each one is placed before the previous one.
        /// </summary>
        private void SetRewards()
        {
            for (int i = 0; i < rewardscharactersSlot.Count; i++)
            {
                rewardscharactersSlot[i].gameObject.SetActive(false);
            }
            // A null reward array leaves all character slots hidden.
            string[] rewardscharacters = levels[selectedLevel].reward_characters;
            if (rewardscharacters != null)
            {
                for (int i = 0; i < rewardscharacters.Length; i++)
                {
                    if (rewardscharactersSlot.Count < i + 1)
                    {
                        ButtonWidget slotButton;
                        slotButton = Instantiate(characterRewardWidget, rewardsGrid.transform);
                        rewardscharactersSlot.Add(slotButton);
                    }
                    rewardscharactersSlot[i].gameObject.SetActive(true);
                    Rings.RingsCharacter.RingsCharacterStaticModel model = (Rings.RingsCharacter.RingsCharacterStaticModel)gameModel.GetCharacter(rewardscharacters[i]);

                    Sprite iconCharacter = assetProvider.ProvideResourceByName<Sprite>(GetIconCharacter(model.view, TYPE_ICON.HEXAGON));
                    if (iconCharacter == null)
                    {
                        Debug.LogError("#ChapterMenuUI# The assetprovider couldn't find the icon " + GetIconCharacter(rewardscharacters[i], TYPE_ICON.HEXAGON));
                    }
                    rewardscharactersSlot[i].GetComponent<RectTransform>().SetAsFirstSibling();

                    if (this.gameObject.activeInHierarchy)
                    {
                        rewardscharactersSlot[i].Initialize(new ButtonWidgetData(null, iconCharacter, string.Empty, model.id, OnClickEnemy));
                    }
                    else
                    {
                        if (buttonsToInitialize.ContainsKey(rewardscharactersSlot[i]))
                        {
                            buttonsToInitialize[rewardscharactersSlot[i]] = new ButtonWidgetData(null, iconCharacter, string.Empty, model.id, OnClickEnemy);
                        }
                        else
                        {
                            buttonsToInitialize.Add(rewardscharactersSlot[i], new ButtonWidgetData(null, iconCharacter, string.Empty, model.id, OnClickEnemy));
                        }
                    }
                }
            }

            for (int i = 0; i < rewardsItemsSlot.Count; i++)
            {
                rewardsItemsSlot[i].gameObject.SetActive(false);
            }
            string[] rewarditems = levels[selectedLevel].reward_items;
            if (rewarditems != null)
            {
                for (int i = 0; i < rewarditems.Length; i++)
                {
                    if (rewardsItemsSlot.Count < i + 1)
                    {
                        ButtonWidget slotButton;
                        slotButton = Instantiate(itemRewardWidget, rewardsGrid.transform);
                        rewardsItemsSlot.Add(slotButton);
                    }
                    rewardsItemsSlot[i].gameObject.SetActive(true);
                    // The lookup tries the crafting icon first and falls back to the ring icon. An
                    // item counts as a ring only when its ring model also exists, and that model
                    // then supplies the rarity.
                    Sprite iconItem = assetProvider.ProvideResourceByName<Sprite>(GetIconCrafting(rewarditems[i]));
                    bool isRing = false;
                    int rarity = 0;

                    if (iconItem == null)
                    {
                        iconItem = assetProvider.ProvideResourceByName<Sprite>(GetRingIcon(rewarditems[i]));
                        if (iconItem != null)
                        {
                            isRing = true;
                            var model = ringsModel.GetRingModel(rewarditems[i]);
                            if (model is object)
                            {
                                rarity = model.rarity;
                            }
                            else
                            {
                                isRing = false;
                            }
                        }

                        if (iconItem == null)
                        {
                            Debug.LogError("#ChapterMenuUI# The assetprovider couldn't find the icon " + GetIconCrafting(rewarditems[i]));
                        }
                    }

                    Sprite rarityBorder = assetProvider.ProvideResourceByName<Sprite>(GetIconCraftingRarity(rewarditems[i]));

                    // Children are found by name. The separate rarity icon is hidden, and the
                    // frame is tinted with the item's rarity colour instead.
                    rewardsItemsSlot[i].transform.Find("RewardItemWidget").transform.Find("ItemIconRarity").gameObject.SetActive(false);
                    rewardsItemsSlot[i].transform.Find("RewardItemWidget").transform.Find("Frame").GetComponent<Image>().color = ConfigResources.GetRarityColor(rewarditems[i]);
                    rewardsItemsSlot[i].GetComponent<RectTransform>().SetAsLastSibling();

                    // Rings and items whose id contains boss_runes get no click handler, so they
                    // open no item info popup.
                    System.Action<string> clickFunction = OnClickReward;
                    if (isRing || rewarditems[i].Contains("boss_runes"))
                        clickFunction = null;

                    if (this.gameObject.activeInHierarchy)
                    {
                        rewardsItemsSlot[i].Initialize(new ButtonWidgetData(rarityBorder, iconItem, string.Empty, rewarditems[i], clickFunction, isRing, rarity));
                    }
                    else
                    {
                        if (buttonsToInitialize.ContainsKey(rewardsItemsSlot[i]))
                        {
                            buttonsToInitialize[rewardsItemsSlot[i]] = new ButtonWidgetData(rarityBorder, iconItem, string.Empty, rewarditems[i], clickFunction, isRing, rarity);
                        }
                        else
                        {
                            buttonsToInitialize.Add(rewardsItemsSlot[i], new ButtonWidgetData(rarityBorder, iconItem, string.Empty, rewarditems[i], clickFunction, isRing, rarity));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Computes the needed energy minus the current energy. With cost 6 and 4 energy, 2 is
        /// missing, and a popup is shown instead of starting the battle. At zero or below, the
        /// victory flag is cleared and the selection saved. The selection menu then receives the
        /// chapter, the level id and the rivals from SetEnemies.
        /// </summary>
        public void GoToBattle()
        {
            int costMissing = levels[selectedLevel].cost - userController.GetResourceAmount(Config.RESOURCE_TYPE.ENERGY.Description());
            if (costMissing > 0)
            {
                string title = LanguageWrapper.Get("NOT_INSUFICIENT_ENERGY_TITLE", LanguageSheetType.NOTIFICATIONS);
                string msg = LanguageWrapper.Get("NOT_INSUFICIENT_ENERGY_MSG", LanguageSheetType.NOTIFICATIONS);

                MenuProvider.EnablePopup(title, msg, null, this);

            }
            else
            {
                changeChapterIfVictory = false;
                SaveLastLevel();

                battleCharacterSelectionMenu.Setup(zoneKey, levels[selectedLevel].id, rivals, true, isBoss, false);
                GoNextMenu(battleCharacterSelectionMenu, false, true);
            }
        }

        /// <summary>
        /// Only EASY and MEDIUM can be selected here, and MEDIUM also needs maxDifficulty of at
        /// least MEDIUM and a non-temple chapter. Temples force EASY and hide the difficulty
        /// controls, and boss chapters hide the MEDIUM button. When a difficulty is accepted, the
        /// map is cleared and rebuilt, and the selection and scroll jump to that difficulty's
        /// progress level.
        /// </summary>
        public void SetDifficulty(RingsGameStaticModel.DIFFICULT_TYPE difficulty)
        {
            if (isTemple)
            {
                difficulty = RingsGameStaticModel.DIFFICULT_TYPE.EASY;
                easyButton.gameObject.SetActive(false);
                normalButton.gameObject.SetActive(false);
                selectDifficultyText.SetActive(false);
            }
            else
            {
                easyButton.gameObject.SetActive(true);
                normalButton.gameObject.SetActive(true);
                selectDifficultyText.SetActive(true);
            }

            if (isBoss)
                normalButton.gameObject.SetActive(false);

            bool change = false;
            // currentLevel is reset here, so a caller that wants another level must apply it after
            // this call.
            currentLevel = 0;

            if (difficulty == RingsGameStaticModel.DIFFICULT_TYPE.EASY)
            {
                // Clamped to the last index so that a finished difficulty selects its final level.
                // Progress 10 of 10 gives index 9, while progress 3 gives the unplayed index 3.
                currentLevel = Mathf.Clamp(progressByDifficulty[(int)difficulty], 0, levelsByDifficulty[(int)difficulty] - 1);
                currentDifficultyButton.SetState(DifficultyButtonWidget.DIFFICULTY_BUTTON_STATE.UNLOCKED);
                easyButton.SetState(DifficultyButtonWidget.DIFFICULTY_BUTTON_STATE.SELECTED);
                currentDifficultyButton = easyButton;
                change = true;
            }

            if (!isTemple && difficulty == RingsGameStaticModel.DIFFICULT_TYPE.MEDIUM && (int)maxDifficulty >= (int)RingsGameStaticModel.DIFFICULT_TYPE.MEDIUM)
            {
                currentLevel = Mathf.Clamp(progressByDifficulty[(int)difficulty], 0, levelsByDifficulty[(int)difficulty] - 1);
                currentDifficultyButton.SetState(DifficultyButtonWidget.DIFFICULTY_BUTTON_STATE.UNLOCKED);
                normalButton.SetState(DifficultyButtonWidget.DIFFICULTY_BUTTON_STATE.SELECTED);
                currentDifficultyButton = normalButton;
                change = true;
            }

            if (change)
            {
                this.difficulty = difficulty;
                ClearMap();
                ConfigureLevelMenu();
                SetSelectedLevel(currentLevel);
                RepositionGrid(currentLevel);
            }
        }

        /// <summary>
        /// Hides and deactivates every map but keeps the instances, so SetupLevel reuses them
        /// instead of instantiating new ones.
        /// </summary>
        private void ClearMap()
        {
            for (int i = 0; i < levelMapList.Count; i++)
            {
                levelMapList[i].HideAll();
                levelMapList[i].gameObject.SetActive(false);
                levelMapList[i].active = false;
            }
        }

        /// <summary>
        /// The energy text turns green when the balance covers the cost, equality included, and red
        /// otherwise.
        /// </summary>
        private void SetEnergyCost()
        {
            costEnergyText.text = "/" + levels[selectedLevel].cost;
            if (levels[selectedLevel].cost <= userController.GetResourceAmount(Zaltanix.Rings.Config.RESOURCE_TYPE.ENERGY.Description()))
            {
                currentEnergyText.color = greenColor;
            }
            else
            {
                currentEnergyText.color = redColor;
            }
        }

        /// <summary>
        /// The number shown is the index plus one. Non-temple levels add a name keyed by the level
        /// id with its difficulty suffix removed, so every difficulty of a level shares one name.
        /// levels[selectedLevel] matches the shown index because both callers only pass the
        /// selected index.
        /// </summary>
        private void SetLevelName(int index)
        {
            string levelName = string.Empty;
            string levelNumber = LanguageWrapper.Get("BU_CHAPTERMENU_LEVEL", LanguageSheetType.BUILDER) + " " + (index + 1);
            if (!isTemple)
            {
                levelNumber += " - ";
                string id = levels[selectedLevel].id;
                id = id.Replace("_EASY", string.Empty).Replace("_MEDIUM", string.Empty).Replace("_HARD", string.Empty);
                levelName = LanguageWrapper.Get("CH_" + id, LanguageSheetType.CHAPTERS);
            }

            levelSelectedNumberText.text = levelNumber;
            levelSelectedNameText.text = levelName;
        }

        /// <summary>
        /// Interpolates the first button's x from 135 at a 4:3 aspect ratio to 70 at 1184:576, with
        /// Mathf.Lerp clamping outside that range. The other two buttons follow in steps of 160.
        /// For 16:9, t is about 0.62 and x is about 95.
        /// </summary>
        private void RepositionButtons()
        {
            Vector3 vp = easyButton.transform.localPosition;

            float aspectRatio = ConfigGeneral.aspectRatio;
            float minAspectRatio = 4.0f / 3.0f;
            float maxAspectRatio = 1184.0f / 576.0f;
            float t = (aspectRatio - minAspectRatio) / (maxAspectRatio - minAspectRatio);
            float x = Mathf.Lerp(135.0f, 70.0f, t);

            vp.x = x;
            easyButton.transform.localPosition = vp;

            vp.x += 160.0f;
            normalButton.transform.localPosition = vp;

            vp.x += 160.0f;
            hardButton.transform.localPosition = vp;
        }

        /// <summary>
        /// Resets per-visit state and locks both difficulty buttons. lastLevelsSelected and the
        /// static flags stay as they are, so the next visit can restore the selection.
        /// </summary>
        public override void FreeResources()
        {
            base.FreeResources();
            ClearMap();

            selectedLevel = 0;
            currentLevel = 0;
            levelsByDifficulty = new int[3];
            progressByDifficulty = new int[3];
            difficulty = RingsGameStaticModel.DIFFICULT_TYPE.EASY;
            easyButton.SetState(DifficultyButtonWidget.DIFFICULTY_BUTTON_STATE.LOCKED);
            normalButton.SetState(DifficultyButtonWidget.DIFFICULTY_BUTTON_STATE.LOCKED);
        }

        protected override void BlockingMenu()
        {
        }

        protected override void UnBlockingMenu()
        {
        }

        /// <summary>
        /// Saves before the base navigation, so the selection is remembered for the next visit to
        /// this zone.
        /// </summary>
        public override void GoBackMenu()
        {
            SaveLastLevel();
            base.GoBackMenu();
        }

        /// <summary>
        /// Decides whether the next visit reopens this selection. It keeps the selection when the
        /// player moved off the frontier, when the last level of a fully completed difficulty is
        /// selected, or when the last EASY level of an unfinished non-temple chapter is selected;
        /// that last case also sets changeChapterIfVictory. Otherwise the next visit goes to the
        /// new frontier. With 10 EASY levels, progress 9 and index 9 selected, the third case
        /// applies.
        /// </summary>
        private void SaveLastLevel()
        {

            if (difficulty != maxAvailableDifficulty || selectedLevel != maxAvailableLevel)
            {
                keepLastLevel = true;
            }
            else if (progressByDifficulty[(int)difficulty] == levelsByDifficulty[(int)difficulty] && selectedLevel + 1 == levelsByDifficulty[(int)difficulty])
            {
                keepLastLevel = true;
            }
            else if (progressByDifficulty[(int)difficulty] < levelsByDifficulty[(int)difficulty] && selectedLevel + 1 == levelsByDifficulty[(int)difficulty] && !isTemple && difficulty == RingsGameStaticModel.DIFFICULT_TYPE.EASY)
            {
                keepLastLevel = true;
                changeChapterIfVictory = true;
            }
            else
            {
                keepLastLevel = false;
            }
            // The record is written in every case and replaces any earlier record for this zone.
            lastPlayedDifficulty = difficulty;
            lastPlayedLevel = selectedLevel;
            if (lastLevelsSelected.ContainsKey(zoneKey))
            {
                lastLevelsSelected[zoneKey] = new lastLevelSelected(keepLastLevel, lastPlayedDifficulty, lastPlayedLevel);
            }
            else
            {
                lastLevelsSelected.Add(zoneKey, new lastLevelSelected(keepLastLevel, lastPlayedDifficulty, lastPlayedLevel));
            }
        }

        /// <summary>
        /// Data of any other type is ignored, leaving the menu unchanged.
        /// </summary>
        public override void SetData(BaseMenuData _data)
        {
            ChapterMenuData data = _data as ChapterMenuData;
            if (data != null)
            {
                lastMenu = data.menu;
                Setup(data.zonekey);
            }
        }

        /// <summary>
        /// Returns the previous menu and the zone key, which is all SetData needs to rebuild this
        /// screen.
        /// </summary>
        public override BaseMenuData GetData()
        {
            return new ChapterMenuData { menu = this.lastMenu, zonekey = this.zoneKey };
        }

        /// <summary>
        /// The flag defaults to true when unset and is cleared on the first true read, so this
        /// returns true only once until the stored value is removed.
        /// </summary>
        private bool FirstTimeNewDifficulty()
        {
            bool first = PlayerPrefsX.GetBool("ShowFirstTimeNewDifficultyUnlocked", true);

            if (first)
            {
                PlayerPrefsX.SetBool("ShowFirstTimeNewDifficultyUnlocked", false);
                return true;
            }

            return false;
        }

        /// <summary>
        /// A linear search in which the last entry matching zoneKey wins. With no match, the
        /// previous sprites stay in place.
        /// </summary>
        private void SetBackground()
        {
            string chapterId = zoneKey;

            for (int i = 0; i < background.Count; i++)
            {
                if (background[i].chapterId == chapterId)
                {
                    leftBackground.sprite = background[i].leftBackground;
                    rightBackground.sprite = background[i].rightBackground;

                }
            }

        }
    }
}
