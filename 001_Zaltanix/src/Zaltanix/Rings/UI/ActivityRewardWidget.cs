/*
 * Drives the activity reward track. It matches the ACTIVITY_QUESTS group's quests to slots set in
 * the inspector, shows each slot's state and fills a progress slider, and once the group is empty
 * it counts down to the next server midnight. Initialize runs the setup in a fixed order and
 * records whether the slider should tween up from the progress last seen, which InitAnimations
 * then plays. Claim handles steps one at a time: each request goes to the quests system, and its
 * success callback starts the next. The last shown progress lives in PlayerPrefs, so it carries
 * over between sessions.
 */
namespace Zaltanix.Rings.UI
{
    using Base;
    using zaltanix.coreserver.calls.quests;
    using Core.Game.AssetsProviders;
    using ExtensionMethods;
    using Kongregate.Analytics.Collectors;
    using Core.Game.Base.Model.Quests;
    using Core.Game.Base.Systems;
    using Core.Game.Base.Warehouses;
    using zaltanix.corebase;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using Zenject;
    using TMPro;

    public class ActivityRewardWidget : BaseWidget
    {
        #region Inner classes
        /// <summary>
        /// Typed view of the base widget's data; the cast throws if baseData holds another type.
        /// </summary>
        private ActivityRewardWidgetData data
        {
            get
            {
                return (ActivityRewardWidgetData)baseData;
            }
            set
            {
                baseData = value;
            }
        }
        #endregion

        #region Animation

        public CountDown countDown;
        public GameObject widgetObj;
        public bool inCollectAnimation = false;
        private const string LAST_ACTIVITY_VALUE = "ActivityRewardWidget_lastValue";
        private const string LAST_ACTIVITY_PERCENT = "ActivityRewardWidget_lastPercent";

        public int currentTarget = 0;
        public float currentPercent = 0;
        public float currentCompleted = 0;
        public float total = 0;
        /// <summary>
        /// Stored in PlayerPrefs, so all instances and later sessions share it; it reads 0 until
        /// first written.
        /// </summary>
        public static int lastActivityValue
        {
            get {
                return PlayerPrefs.GetInt(LAST_ACTIVITY_VALUE, 0);
            }
            set {
                PlayerPrefs.SetInt(LAST_ACTIVITY_VALUE, value);
            }
        }

        /// <summary>
        /// Progress last shown on the slider. Initialize compares it with currentPercent to decide
        /// whether to animate, and AnimationRoutine writes it once the tween ends.
        /// </summary>
        public static float lastActivityPercent
        {
            get {
                return PlayerPrefs.GetFloat(LAST_ACTIVITY_PERCENT, 0f);
            }
            set {
                PlayerPrefs.SetFloat(LAST_ACTIVITY_PERCENT, value);
            }
        }

        [Inject]
        private TaskCompleteCollector taskCollector = null;

        [Inject]
        public zaltanix.corebase.IGameStaticModel _gameStaticModel { get; private set; }

        public RingsGameStaticModel _ringsStaticModel
        {
            get { return (RingsGameStaticModel)_gameStaticModel; }
        }

        [Inject]
        private QuestsSystem questsSystem = null;

        [Inject]
        private IWarehouse<Quest> questsWarehouse = null;

        [Inject]
        private IWarehouse<QuestGroup> questsGroupsWarehouse = null;

        [Inject]
        public IAssetProvider assetProvider = null;

        private const string QUEST_GROUP = "ACTIVITY_QUESTS";

        [Inject(Id = "localplayer")]
        private zaltanix.corebase.IGameDynamicModel _iGameDynamicModel;

        public RingsGameDynamicModel gameDynamicModel
        {
            get
            {
                return (RingsGameDynamicModel)_iGameDynamicModel;
            }
        }

        public Image spriteRabbit;

        public List<Button> collectButtons;

        public Button claimButton;

        public GameObject bubbleGO;
        public GameObject bubbleGOCountDown;
        public TextMeshProUGUI bubbleText;
        public TextMeshProUGUI bubbleTextCountDown;

        public Sprite spriteCheck;
        public Sprite spriteUncheck;
        public Sprite spriteFinal;

        public Slider slider;
        public List<RewardStepWidget> rewardSteps;
        public List<StaticStepWidget> staticData;
        private const int LAST_GOAL = 40;

        [Inject]
        private zaltanix.coreserver.controllers.ServerTimeController _serverTime = null;

        /// <summary>
        /// Time left until the next midnight on the server clock. Adding a day and dropping the
        /// time of day gives tomorrow's 00:00, and the current server time is then subtracted; at
        /// 22:30 server time the result is 1 hour 30 minutes.
        /// </summary>
        private TimeSpan timeSpan
        {
            get
            {
                DateTime time = _serverTime.GetServerTime().AddDays(1f);
                DateTime date = new DateTime(time.Year, time.Month, time.Day, 0, 0, 0);
                TimeSpan timeSpan = date - _serverTime.GetServerTime();
                return timeSpan;
            }
        }

        /// <summary>
        /// Writes the remaining time right away, then restarts the countdown with UpdateLabel as
        /// its handler.
        /// </summary>
        void DoCountDown()
        {
            string timeStamp = timeSpan.ToUnits(-1, RingsMiscExtensions.TIME_UNIT.SECOND, RingsMiscExtensions.TIME_UNIT.DAY, true);
            string stringTimestamp = string.Format(LanguageWrapper.Get("BU_ACTIVITY_COUNTDOWN", LanguageSheetType.BUILDER), timeSpan.ToUnits(-1, RingsMiscExtensions.TIME_UNIT.SECOND, RingsMiscExtensions.TIME_UNIT.DAY, true));

            if (bubbleTextCountDown != null) {
                // Inside the activity menu the time is wrapped in the localized countdown
                // sentence; elsewhere only the bare time is shown.
                bubbleTextCountDown.text = data.isInActivityMenu ? stringTimestamp : timeStamp;
            }
            countDown.Stop();
            countDown.Init(timeSpan, UpdateLabel);
            countDown.StartCountDown();
        }

        /// <summary>
        /// Rebuilds the label from the server clock whenever the countdown invokes it, using the
        /// same menu rule as DoCountDown.
        /// </summary>
        void UpdateLabel(TimeSpan time)
        {
            string timeStamp = timeSpan.ToUnits(-1, RingsMiscExtensions.TIME_UNIT.SECOND, RingsMiscExtensions.TIME_UNIT.DAY, true);
            string stringTimestamp = string.Format(LanguageWrapper.Get("BU_ACTIVITY_COUNTDOWN", LanguageSheetType.BUILDER), timeSpan.ToUnits(-1, RingsMiscExtensions.TIME_UNIT.SECOND, RingsMiscExtensions.TIME_UNIT.DAY, true));

            if (bubbleTextCountDown != null) {
                bubbleTextCountDown.text = data.isInActivityMenu ? stringTimestamp : timeStamp;
            }
        }
        #endregion

        /// <summary>
        /// Set when Initialize shows the older stored progress, so that InitAnimations knows to
        /// tween the slider forward.
        /// </summary>
        private bool needAnim = false;
        public bool allComplete = false;
        /// <summary>
        /// Caller's callback from Claim: it gets true when no claimable step is left and false when
        /// a claim fails.
        /// </summary>
        private Action<bool> finishCallback;
        private RewardStepWidget widgetClaimed;
        /// <summary>
        /// Order matters here. SetQuests must build rewardSteps and currentPercent before
        /// SetAllWithProgress uses them, and SetWidgets sets needToComplete before the bubble check
        /// reads it. Call InitAnimations afterwards to play any pending slider tween.
        /// </summary>
        public override void Initialize(BaseWidgetData _data)
        {
            base.Initialize(_data);
            needAnim = false;
            SetCollectButtons();
            SetOfferWidgets();
            SetQuests();

            // The slider animates only when progress has grown since it was last shown. For
            // example, with stored 0.25 and current 0.5, the slider is set to 0.25 now and tweened
            // to 0.5 later; otherwise the current value is shown directly.
            if (currentPercent > lastActivityPercent && data != null && data.animActive) {
                SetAllWithProgress(lastActivityPercent);
                needAnim = true;
            }
            else {
                SetAllWithProgress(currentPercent);
            }

            // With the group empty, the track is hidden and the countdown bubble shows. Otherwise
            // the hint bubble shows only while some step is completed but not yet claimed.
            if (widgetObj != null) {
                widgetObj.SetActive(!allComplete);
            }
            if (bubbleGOCountDown != null) {
                bubbleGOCountDown.SetActive(allComplete);
            }
            if (bubbleGO != null) {
                bool activeBubble = !allComplete && needToComplete;
                bubbleGO.SetActive(activeBubble);
            }
            if (allComplete) {
                DoAllComplete();
            }
            else {
                DoNotComplete();
            }
        }
        public bool haveToClaim = false;
        /// <summary>
        /// Set by SetWidgets when any step is completed but unclaimed; it chooses the bubble text
        /// and whether the bubble shows.
        /// </summary>
        public bool needToComplete = false;
        void DoNotComplete()
        {
            if (bubbleText != null)
            {
                // Inside the activity menu the plain keys are used, elsewhere the _MENU variants;
                // the pending text applies when something waits to be claimed.
                string have = data.isInActivityMenu ? "BU_ACTIVITY_BUBBLE_HAVE_PENDENT" : "BU_ACTIVITY_BUBBLE_HAVE_PENDENT_MENU";
                string have_not = data.isInActivityMenu ? "BU_ACTIVITY_BUBBLE_HAVE_NOT_PENDENT" : "BU_ACTIVITY_BUBBLE_HAVE_NOT_PENDENT_MENU";

                string key = needToComplete ? have : have_not;
                bubbleText.text = LanguageWrapper.Get(key, LanguageSheetType.BUILDER);
            }
        }

        void DoAllComplete()
        {
            DoCountDown();
        }

        /// <summary>
        /// Fills each slot that has an offer widget from its quest template's first reward and
        /// first goal. The state comes from the live quest: found and completed gives READY, found
        /// but not completed gives NORMAL, and a template with no quest left in the group gives
        /// COLLECTED. Slots whose template the static model does not know are left unchanged.
        /// </summary>
        void SetOfferWidgets()
        {
            for (int i = 0; i < staticData.Count; i++)
            {
                StaticStepWidget step = staticData[i];
                if (step.activityOffer != null)
                {
                    Core.Game.Base.Model.Quests.QuestStaticModel qStatic = _ringsStaticModel.GetQuest(step.idQuestTemplate);
                    Quest quest = qStatic != null ? GetQuestByTemplateId(qStatic.id) : null;
                    if (qStatic != null)
                    {
                        Sprite icon = assetProvider.ProvideResourceByName<Sprite>(ConfigResources.GetIconDefault(qStatic.reward_resource[0]));
                        // For example, reward resource gold with amount 50 gives 50 followed by
                        // the text for BU_GOLD.
                        string title = qStatic.reward_amount[0].ToString()+" "+LanguageWrapper.Get("BU_"+qStatic.reward_resource[0].ToUpper(), LanguageSheetType.BUILDER);
                        string subtitle = qStatic.goal_value[0].ToString() + " " + LanguageWrapper.Get("BU_VICTORIES", LanguageSheetType.BUILDER);
                        ActivitySlotWidget.SLOT_SATE slotState = ActivitySlotWidget.SLOT_SATE.NORMAL;
                        if (quest != null)
                        {
                            if (quest.IsCompleted)
                            {
                                slotState = ActivitySlotWidget.SLOT_SATE.READY;
                            }
                        }
                        else
                        {
                            slotState = ActivitySlotWidget.SLOT_SATE.COLLECTED;
                        }
                        step.activityOffer.Init(title, subtitle, icon, slotState);
                    }
                }
            }
        }

        /// <summary>
        /// Lerps the slider from the stored progress to currentPercent, adding frame time to t, so
        /// the tween lasts about one second whatever the frame rate; from 0.25 to 0.5, it shows
        /// 0.375 at half a second. It then stores the new value so the next Initialize does not
        /// replay the tween, and redraws the steps at that value.
        /// </summary>
        IEnumerator AnimationRoutine()
        {
            float t = 0f;
            float lastPercent = lastActivityPercent;
            while (t < 1f)
            {
                slider.value = Mathf.Lerp(lastPercent, currentPercent, t);
                t += Time.deltaTime;
                yield return null;
            }

            lastActivityPercent = currentPercent;
            SetAllWithProgress(currentPercent);
        }

        /// <summary>
        /// Refreshes step flags from the quests, resets every slot visual, then applies the
        /// highlights and the slider value; SetWidgets relies on the flags CheckQuests has just
        /// set.
        /// </summary>
        void SetAllWithProgress(float _progress)
        {
            CheckQuests(_progress);
            ResetWidgets();
            SetWidgets(_progress);
        }

        void SetCollectButtons()
        {
            if (collectButtons != null)
            {
                foreach (Button button in collectButtons)
                {
                    if (button != null)
                    {
                        // Clearing first keeps repeated Initialize calls from stacking several
                        // click handlers on one button.
                        button.onClick.RemoveAllListeners();
                        button.onClick.AddListener(ExecuteButtonClick);
                    }
                }
            }
           
        }
        #region Quests
        /// <summary>
        /// Ignored while inAnimation is set; otherwise it stores the callback and starts the claim
        /// chain.
        /// </summary>
        public void Claim(Action<bool> _finishCallback)
        {
            if (inAnimation)
            {
                return;
            }
            finishCallback = _finishCallback;

            inCollectAnimation = true;
            ClaimRoutine();
        }



        /// <summary>
        /// Claims the first step, in track order, that is completed but not collected and has a
        /// quest in the warehouse. Only one request is sent per pass, and ClaimedOK calls back here
        /// for the next. When no such step is left, FinishAll reports success.
        /// </summary>
        public void ClaimRoutine() {
            var questsGoup = questsGroupsWarehouse.Find(QUEST_GROUP);

            bool found = false;
            foreach (var item in rewardSteps)
            {
                if (item.isCompleted && !item.isCollected) {
                    var quest = questsWarehouse.Find(item.idQuest);
                    if (quest != null) {
                        SendKongEvent(quest);
                        found = true;
                        widgetClaimed = item;
                        questsSystem.Claim(questsGoup,quest,ClaimedOK,ClaimedFail);
                        break;
                    }
                }
            }

            if (!found) {
                FinishAll();
            }
        }

        /// <summary>
        /// Reports the claim to Kongregate analytics. The description is looked up in English by
        /// switching the language and then switching back, so the player's language is unchanged
        /// afterwards. Only gold and gems are summed: resources gold, gems, gold with amounts 100,
        /// 5, 50 give gold 150 and gems 5.
        /// </summary>
        private void SendKongEvent(Quest quest)
        {
            string taskName = "Activity Reward";
            var lastLanguage = LanguageWrapper.CurrentLanguage();
            LanguageWrapper.SwitchLanguage(LanguageCode.EN);
            string taskDescription = LanguageWrapper.Get(quest.Template.description + "_DESCRIPTION", LanguageSheetType.QUESTS);
            LanguageWrapper.SwitchLanguage(lastLanguage);

            int gems = 0;
            int gold = 0;

            for (int i = 0; i < quest.Template.reward_resource.Length; i++) {
                var resource = quest.Template.reward_resource[i];
                
                if (resource.Equals("gold")) {
                    gold += quest.Template.reward_amount[i];
                } else if (resource.Equals("gems")) {
                    gems += quest.Template.reward_amount[i];
                }
            }

            KongregateAPI.GetAPI().Analytics.AddEvent("task_completes", taskCollector.Collect(quest.Id, taskName, taskDescription, gems, gold));
        }

        void FinishAll()
        {
            inCollectAnimation = false;
            if (finishCallback != null)
            {
                finishCallback.Invoke(true);
            }
        }
        /// <summary>
        /// Marks the in-flight step collected so the next ClaimRoutine pass skips it, swaps the
        /// slot's looping particles for the explosion and plays a sound. It then hands ClaimRoutine
        /// to LaunchFunction with 0.5 to continue the chain.
        /// </summary>
        void ClaimedOK(CallQuestsClaim claimCall)
        {
            if (widgetClaimed != null)
            {
                widgetClaimed.staticData.activityOffer.Stop();
                widgetClaimed.isCollected = true;
                widgetClaimed.staticData.activityOffer.PlayExplosion();
                widgetClaimed = null;

                if (AudioCollection._instance != null)
                {
                    AudioCollection._instance.Play("ui_build_summon");
                }
            }
            LaunchFunction(0.5f, ClaimRoutine);
        }

        /// <summary>
        /// A failed claim ends the chain here: the flag is cleared, the caller gets false, and
        /// later steps stay unclaimed.
        /// </summary>
        void ClaimedFail(CallQuestsClaim claimCall)
        {
            inCollectAnimation = false;
            if (finishCallback != null)
            {
                finishCallback.Invoke(false);
            }
        }
        #endregion

        /// <summary>
        /// Every collect button plays a click sound, then opens the activity reward menu.
        /// </summary>
        void ExecuteButtonClick()
        {
            if (AudioCollection._instance != null)
            {
                AudioCollection._instance.Play("ui_click");
            }
            MenuProvider.GoNextMenu(MenuProvider.GetMenu<ActivityRewardMenuUI>(TYPE_MENU.ActivityRewardMenuUI));
        }

        /// <summary>
        /// Call after Initialize; it starts the slider tween only when Initialize set needAnim.
        /// </summary>
        public void InitAnimations()
        {
            if (needAnim) {
                StartCoroutine(AnimationRoutine());
            }
        }


        /// <summary>
        /// Returns the group's quest built from the given template, or null when none matches. It
        /// also replaces rewardSteps with a new list, which SetQuests rebuilds later in Initialize.
        /// </summary>
        Quest GetQuestByTemplateId(string templateId)
        {
            var questsGoup = questsGroupsWarehouse.Find(QUEST_GROUP);

            rewardSteps = new List<RewardStepWidget>();

            foreach (var idQuest in questsGoup.Data.quests)
            {
                Quest quest = questsWarehouse.Find(idQuest);

                if (quest.Template.id.Equals(templateId))
                {
                    return quest;
                }
            }

            return null;
        }

        #region Widgets
        /// <summary>
        /// Builds one RewardStepWidget per staticData entry, in the same order, so rewardSteps[i]
        /// always pairs with staticData[i]; ResetWidgets depends on this. An entry whose template
        /// has no quest in the group gets a placeholder with an empty id, target 0 and full
        /// progress.
        /// </summary>
        void SetQuests()
        {
            var questsGoup = questsGroupsWarehouse.Find(QUEST_GROUP);

            rewardSteps = new List<RewardStepWidget>();

            for (int i = 0; i < staticData.Count; i++)
            {
                bool foundQuest = false;
                foreach (string idQuest in questsGoup.Data.quests)
                {
                    Quest quest = questsWarehouse.Find(idQuest);

                    if (quest.Template.id.Equals(staticData[i].idQuestTemplate))
                    {
                        foundQuest = true;
                        RewardStepWidget newStep = new RewardStepWidget();
                        newStep.idQuest = quest.Id;
                        newStep.targetValue = quest.GetTargetValue(0);
                        newStep.percentValue = quest.GetProgress(0);
                        rewardSteps.Add(newStep);
                        break;
                    }
                }

                if (!foundQuest)
                {
                    RewardStepWidget newStep = new RewardStepWidget();
                    newStep.idQuest = string.Empty;
                    newStep.targetValue = 0;
                    newStep.percentValue = 1f;
                    rewardSteps.Add(newStep);
                }
            }

            // An empty group sets allComplete, which hides the track and shows the countdown.
            if (questsGoup.Data.quests.Length == 0)
            {
                allComplete = true;
            }
            else
            {
                allComplete = false;
            }
			
			// The slider follows the last step's quest; with no quest for that step, the target
			// becomes LAST_GOAL and progress is full.
			if(rewardSteps.Count == staticData.Count)
            {
                var lastStep = rewardSteps[rewardSteps.Count - 1];
                if (lastStep != null)
                {
                    if (!string.IsNullOrEmpty(lastStep.idQuest))
                    {
                        Quest quest = questsWarehouse.Find(lastStep.idQuest);
                        currentTarget = quest.GetTargetValue(0);
                        currentPercent = quest.GetProgress(0);
                    }
                    else
                    {
                        currentTarget = LAST_GOAL;
                        currentPercent = 1f;
                    }
                }
            }
        }

        /// <summary>
        /// Copies the claimed and completed flags from each step's quest. A step for which Find
        /// returns null counts as both, so it shows a check and is never picked for a claim.
        /// </summary>
        private void CheckQuests(float _progress)
        {
            foreach (RewardStepWidget step in rewardSteps)
            {

                Quest quest = questsWarehouse.Find(step.idQuest);
                if (quest != null)
                {
                    step.isCollected = quest.IsClaimed;
                    step.isCompleted = quest.IsCompleted;
                }
                else
                {
                    step.isCollected = true;
                    step.isCompleted = true;
                }
            }
        }

        /// <summary>
        /// Binds each step to the staticData entry at the same index and resets its look: collected
        /// steps show the check, the last uncollected step shows the final sprite, and the rest
        /// show the empty mark. All slot particles are stopped so that SetWidgets can restart only
        /// the claimable ones.
        /// </summary>
        private void ResetWidgets()
        {
            int count = 0;
            foreach (RewardStepWidget step in rewardSteps)
            {
                step.staticData = staticData[count];                
                if (step.isCollected)
                {
                    step.staticData.image.sprite = spriteCheck;
                }
                else if (count == rewardSteps.Count-1)
                {
                    step.staticData.image.sprite = spriteFinal;
                }
                else
                {
                    step.staticData.image.sprite = spriteUncheck;
                }
                step.staticData.particle.Stop();

                if (step.staticData.activityOffer != null)
                {
                    step.staticData.activityOffer.Stop();
                }
                count++;
            }
        }
        #endregion
        /// <summary>
        /// Lights every step that is completed but unclaimed, counts completed steps into
        /// currentCompleted out of total, and scales each step's target against the last step's:
        /// targets 10, 20 and 40 give 0.25, 0.5 and 1. The slider takes the given progress, which
        /// may be the older stored value before the tween.
        /// </summary>
        private void SetWidgets(float _progress)
        {
            currentCompleted = 0;
            needToComplete = false;
            total = rewardSteps.Count;
            foreach (RewardStepWidget step in rewardSteps)
            {
                if (step.isCompleted && !step.isCollected)
                {
                    needToComplete = true;
                    if (step.staticData.particle != null)
                    {
                        step.staticData.particle.Play();
                    }
                    if (step.staticData.activityOffer != null)
                    {
                        step.staticData.activityOffer.Play();
                    }
                }

                if (step.isCompleted) {
                    currentCompleted++;
                }
            }

            RewardStepWidget lastStep = rewardSteps[rewardSteps.Count - 1];
            foreach (RewardStepWidget step in rewardSteps)
            {
                step.percentValue = (float)step.targetValue / (float)lastStep.targetValue;
            }

            slider.value = _progress;
        }

        public override void Refresh()
        {
        }

        protected override void BlockingWidget()
        {
            foreach (var button in collectButtons)
            {
                button.interactable = false;
            }
        }

        protected override void UnBlockingWidget()
        {
            foreach (var button in collectButtons)
            {
                button.interactable = true;
            }
        }
    }
}
