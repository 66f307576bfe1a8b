/*
 * Quest menu with a daily tab and a global tab. Quest ids come from the local player's dynamic
 * model and quest data from the quests warehouse. Initialize picks the first tab that has a
 * claimable quest, fills a pooled list of mission widgets, updates the claimable-count badges and
 * computes the time left for the daily group; InitializeAfterEnable then starts the countdown.
 * When the countdown ends, quests are refreshed from the server and the timer restarts. Each claim
 * raises a counter that widgets lower when their animation ends, and the list is rebuilt only once
 * the counter is back to zero.
 */
using UnityEngine;
using System.Collections.Generic;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Base.Model.Quests;
using TMPro;
using UnityEngine.UI;
using Zaltanix.Core.Game.Base.Systems;
using System.Collections;
using zaltanix.coreserver.calls.quests;
using Zaltanix.Core.Game.Base.Warehouses;
using System;
using Zaltanix.ExtensionMethods;
using Zaltanix.Kongregate.Analytics;
using Zaltanix.Kongregate.Analytics.Collectors;
using Zaltanix.Core.Analytics;
using zaltanix.corebase;
using Zenject;

namespace Zaltanix.Rings.UI
{
	public class QuestMenuUI : BaseMenuUI
	{
        /// <summary>
        /// The values are used as indexes into both tabsIds and togles, so their order must match
        /// both lists.
        /// </summary>
        enum GROUPS
        {
            DAILY,
            DEFAULT
        }

		[Inject]
		public IAssetProvider assetProvider;

		[Inject]
		private IGameStaticModel _gameStaticModel;

		[Inject]
		private QuestsSystem questsSystem;

		private Base.RingsGameStaticModel gameStaticModel;

		[Inject (Id = "localplayer")]
		private IGameDynamicModel _gameDynamicModel;
		private Base.RingsGameDynamicModel gameDynamicModel;

		[Inject]
		private IWarehouse<QuestGroup> questsGroupsWarehouse;

		[Inject]
		private IWarehouse<Quest> questsWarehouse;

		[Inject]
		protected zaltanix.coreserver.controllers.ServerTimeController _serverTime;

		[SerializeField]
		private GameObject missionGrid;

		[SerializeField]
		private MissionWidget missionWidgetPrefab;

		[SerializeField]
		private CountDown countDown;

		[SerializeField]
		private TextMeshProUGUI cooldownTitle;

		[SerializeField]
		private List<GameObject> emptyChilds = new List<GameObject>();

		[SerializeField]
		private TextMeshProUGUI dailyCountQuests, defaultCountQuests;

		[SerializeField]
		private ScrollRect scrollRect;

		[SerializeField]
		private List<Toggle> togles = new List<Toggle>();

		[SerializeField]
		private TextMeshProUGUI missionsCompleteText;

		private List<MissionWidget> missionWidgets = new List<MissionWidget>();

		//Por la posición en la lista, DailyQuests (0) y Quests (1)
		private string[] tabsIds = new string[2] { "DAILY_QUESTS", "QUESTS" };
		/// <summary>
		/// Holds the id of the tab whose quests are shown. The cooldown title, claim analytics and
		/// the refresh methods all compare against it.
		/// </summary>
		private string currentTabId = string.Empty;
		private TimeSpan dailyTimeSpan;

		/// <summary>
		/// Counts claims whose widget animation has not finished yet. WaitAndRefresh waits for it
		/// to return to zero.
		/// </summary>
		private int claimingQuests;

		[Inject]
		private TaskCompleteCollector taskCollector;

		private DesignEvent clickDaily = new DesignEvent("CLICK:DAILY_MISSIONS");
		private DesignEvent clickGlobal = new DesignEvent("CLICK:GLOBAL_MISSIONS");
		private DesignEvent claimDaily = new DesignEvent("MISSIONS:CLAIM_DAILY");
		private DesignEvent claimGlobal = new DesignEvent("MISSIONS:CLAIM_GLOBAL");

		/// <summary>
		/// The order matters: SetTabAndQuests sets currentTabId, which RefreshCooldownTitle reads,
		/// and dailyTimeSpan must be computed before the title uses it.
		/// </summary>
		public override void Initialize ()
		{
			base.Initialize ();
			if (gameDynamicModel == null) {
				gameDynamicModel = (Base.RingsGameDynamicModel)_gameDynamicModel;
			}
			if (gameStaticModel == null) {
				gameStaticModel = (Base.RingsGameStaticModel)_gameStaticModel;
			}
			SetTabAndQuests ();
			RefreshQuestsToClaim ();
			CalculateDailyTimeSpan ();
			RefreshCooldownTitle (dailyTimeSpan);
			claimingQuests = 0;
		}

		/// <summary>
		/// Remaining seconds of the daily group: StartedTime plus the refresh period, minus server
		/// time. The period is in hours from manager_parameter, or 0 if that does not parse. For
		/// example, "24", started 1000, now 50000 gives 1000 + 86400 - 50000 = 37400 seconds. The
		/// result goes negative once the period has passed.
		/// </summary>
		private void CalculateDailyTimeSpan ()
		{
			QuestGroup questGroup = questsGroupsWarehouse.Find (tabsIds [(int)GROUPS.DAILY]);

			int hoursDailyRefresh = 0;
			int.TryParse (questGroup.Template.manager_parameter, out hoursDailyRefresh);
			int daySeconds = hoursDailyRefresh * 60 * 60;

			int startedTimeInSeconds = questGroup.StartedTime + daySeconds - _serverTime.GetServerTimestamp ();

			dailyTimeSpan = new TimeSpan (0, 0, 0, startedTimeInSeconds);
		}

		/// <summary>
		/// The countdown starts only when time remains. An expired or zero period leaves the timer
		/// idle.
		/// </summary>
		protected override void InitializeAfterEnable ()
		{
			base.InitializeAfterEnable ();

			if (dailyTimeSpan.TotalSeconds > 0) {
				countDown.Init (dailyTimeSpan, RefreshCooldownTitle, FinishDailyQuestsCountDown);
				countDown.StartCountDown ();
			}
		}

		/// <summary>
		/// Walks the tabs in order and stops at the first one that has a completed but unclaimed
		/// quest. A group with no quests sets emptyTab, so the next tab is chosen at its first
		/// quest. If no tab qualifies, showTabPos stays 0 and the daily tab is shown.
		/// </summary>
		private void SetTabAndQuests ()
		{
			string showTab = string.Empty;
			int showTabPos = 0;
			bool emptyTab = false;
			for (int tabsIndex = 0; tabsIndex < tabsIds.Length && string.IsNullOrEmpty (showTab); ++tabsIndex) {
				Zaltanix.Core.Game.Base.Model.Quests.QuestGroupDynamicModel questGroup = gameDynamicModel.questGroups [tabsIds [tabsIndex]];

				if (questGroup.quests.Length == 0) {
					emptyTab = true;
				}

				for (int questIndex = 0; questIndex < questGroup.quests.Length; ++questIndex) {
					string questId = questGroup.quests [questIndex];
					if ((gameDynamicModel.quests [questId].is_completed && gameDynamicModel.quests [questId].is_claimed == false) || emptyTab) {
						showTab = tabsIds [tabsIndex];
						showTabPos = tabsIndex;
						emptyTab = false;
						break;
					}
				}
			}

			// Every toggle is cleared before one is set, so only the chosen tab shows as on.
			for (int i = 0; i < togles.Count; ++i) {
				togles [i].isOn = false;
			}

			togles [showTabPos].isOn = true;

			if (showTab != string.Empty) {
				RefreshQuestsList (showTab);
			} else {
				RefreshQuestsList (tabsIds [(int)GROUPS.DAILY]);
			}

		}

		/// <summary>
		/// Reuses widgets by position. Completed, unclaimed quests go first, then unfinished ones;
		/// claimed quests are skipped. New widgets are created only when the pool is too short, and
		/// spare ones are hidden. With five pooled widgets and three needed, indexes 3 and 4 are
		/// deactivated.
		/// </summary>
		private void RefreshQuestsList (string questGroup)
		{
			currentTabId = questGroup;
			string[] questIds = gameDynamicModel.questGroups [questGroup].quests;

			int widgetId = 0;

			//Completed and do not claimed
			for (int i = 0; i < questIds.Length; ++i) {
				Quest quest = questsWarehouse.Find (questIds [i]);
				if (quest != null) {
					if (!quest.IsClaimed && quest.IsCompleted) {
						MissionWidget missionWidget;

						if (missionWidgets.Count > widgetId) {
							missionWidget = missionWidgets [widgetId];
							missionWidget.gameObject.SetActive (true);
						} else {
							missionWidget = Instantiate (missionWidgetPrefab, missionGrid.transform);
							missionWidgets.Add (missionWidget);
						}
						missionWidget.Initialize (new MissionWidgetData (assetProvider, gameStaticModel, gameDynamicModel,
                            questIds [i], ClaimQuest, FinishClaimingAnimation));

						widgetId++;
					}

				} else
					Debug.LogError ("Error: La quest " + questIds [i] + " no está en el warehouse");
			}

			//Not completed
			for (int i = 0; i < questIds.Length; ++i) {
				Quest quest = questsWarehouse.Find (questIds [i]);
				if (quest != null) {
					if (!quest.IsClaimed && !quest.IsCompleted) {
						MissionWidget missionWidget;

						if (missionWidgets.Count > widgetId) {
							missionWidget = missionWidgets [widgetId];
							missionWidget.gameObject.SetActive (true);
						} else {
							missionWidget = Instantiate (missionWidgetPrefab, missionGrid.transform);
							missionWidgets.Add (missionWidget);
						}
						missionWidget.Initialize (new MissionWidgetData (assetProvider, gameStaticModel, gameDynamicModel,
                            questIds [i], ClaimQuest, FinishClaimingAnimation));

						widgetId++;
					}
				} else
					Debug.LogError ("Error: La quest " + questIds [i] + " no está en el warehouse");
			}
            
			//El resto de missionWidgets y setas as LastSibling los emptychilds
			for (int i = widgetId; i < missionWidgets.Count; i++) {
				missionWidgets [i].gameObject.SetActive (false);
			}

			// Moving the empty placeholders to the end keeps them after every widget, including
			// widgets created in this call.
			for (int j = 0; j < emptyChilds.Count; j++) {
				emptyChilds [j].GetComponent<RectTransform> ().SetAsLastSibling ();
			}
			// Each rebuild scrolls the list back to the top.
			scrollRect.verticalNormalizedPosition = 1.0f;

			// The completion message depends on the group having no quest ids at all, not on how
			// many widgets became visible.
			if (questIds.Length > 0) {
				missionsCompleteText.text = string.Empty;
				missionsCompleteText.gameObject.SetActive (false);
			} else {
				if (currentTabId == tabsIds [(int)GROUPS.DAILY]) {
					missionsCompleteText.text = LanguageWrapper.Get ("BU_DAILY_QUESTS_COMPLETED_TEXT", LanguageSheetType.BUILDER);
				} else if (currentTabId == tabsIds [(int)GROUPS.DEFAULT]) {
					missionsCompleteText.text = LanguageWrapper.Get ("BU_DEFAULT_QUESTS_COMPLETED_TEXT", LanguageSheetType.BUILDER);
				}

				missionsCompleteText.gameObject.SetActive (true);
			}
		}

		/// <summary>
		/// The countdown calls this on each tick. On the global tab the title is cleared.
		/// </summary>
		private void RefreshCooldownTitle (TimeSpan time)
		{
			if (currentTabId == tabsIds [(int)GROUPS.DAILY]) {
				cooldownTitle.text = LanguageWrapper.Get ("BU_MISSIONS_MENU_TIMER", LanguageSheetType.BUILDER)
				+ " " + time.ToUnits ();
			} else {
				cooldownTitle.text = string.Empty;
			}
		}

		/// <summary>
		/// Stops the timer, shows zero and asks the quests system to refresh.
		/// RefreshDailyQuestsCountDown runs when the refresh succeeds.
		/// </summary>
		private void FinishDailyQuestsCountDown ()
		{
			countDown.Stop ();
			RefreshCooldownTitle (new TimeSpan (0, 0, 0, 0));
			questsSystem.Refresh (RefreshDailyQuestsCountDown, null);
		}

		/// <summary>
		/// Recomputes the time left from the refreshed group. Unlike the first countdown, the
		/// restarted one is given no finish callback.
		/// </summary>
		private void RefreshDailyQuestsCountDown (CallQuestsRefresh refreshCall)
		{
			CalculateDailyTimeSpan ();
			if (dailyTimeSpan.TotalSeconds > 0) {
				countDown.Reset ();
				countDown.Init (dailyTimeSpan, RefreshCooldownTitle, null);
				countDown.StartCountDown ();
			}
			RefreshDailyQuests ();

		}

		/// <summary>
		/// The list is rebuilt only if the daily tab is the one shown.
		/// </summary>
		private void RefreshDailyQuests ()
		{
			//Solo el de la pestaña actual, lol
			if (currentTabId == tabsIds [(int)GROUPS.DAILY]) {
				RefreshQuestsList (currentTabId);
			}
		}

		/// <summary>
		/// Each badge's parent object is hidden when its count is 0. Otherwise it is shown with the
		/// count.
		/// </summary>
		private void RefreshQuestsToClaim ()
		{
			string groupId = tabsIds [(int)GROUPS.DAILY];
			int quests = GetQuestsToClaim (groupId);
			if (quests > 0) {
				dailyCountQuests.transform.parent.gameObject.SetActive (true);
				dailyCountQuests.text = quests.ToString ();
			} else {
				dailyCountQuests.transform.parent.gameObject.SetActive (false);
			}

			groupId = tabsIds [(int)GROUPS.DEFAULT];
			quests = GetQuestsToClaim (groupId);
			if (quests > 0) {
				defaultCountQuests.transform.parent.gameObject.SetActive (true);
				defaultCountQuests.text = quests.ToString ();
			} else {
				defaultCountQuests.transform.parent.gameObject.SetActive (false);
			}

		}

		/// <summary>
		/// Counts completed, unclaimed quests. Ids missing from the warehouse are logged and
		/// skipped.
		/// </summary>
		private int GetQuestsToClaim (string groupId)
		{
			Zaltanix.Core.Game.Base.Model.Quests.QuestGroupDynamicModel questGroup = gameDynamicModel.questGroups [groupId];
			string[] questIds = questGroup.quests;
			int sum = 0;
			for (int i = 0; i < questIds.Length; ++i) {
				Quest quest = questsWarehouse.Find (questIds [i]);
				if (quest != null) {
					if (!quest.IsClaimed && quest.IsCompleted) {
						sum++;
					}
				} else
					Debug.LogError ("Error: La quest " + questIds [i] + " no está en el warehouse");
			}

			return sum;
		}

		/// <summary>
		/// Tapping the tab that is already shown only plays the back sound. Switching tabs plays a
		/// click, sends analytics and rebuilds the list.
		/// </summary>
		public void ClickDailyQuests ()
		{
			if (currentTabId != tabsIds [(int)GROUPS.DAILY]) {
				if (AudioCollection._instance != null) {
					AudioCollection._instance.Play ("ui_click");
				}
				analyticsProvider.SendEvent (clickDaily);
				RefreshQuestsList (tabsIds [(int)GROUPS.DAILY]);
			} else if (AudioCollection._instance != null) {
				AudioCollection._instance.Play ("ui_back");
			}
		}

		public void ClickDefaultQuests ()
		{
			if (currentTabId != tabsIds [(int)GROUPS.DEFAULT]) {
				if (AudioCollection._instance != null) {
					AudioCollection._instance.Play ("ui_click");
				}
				analyticsProvider.SendEvent (clickGlobal);
				RefreshQuestsList (tabsIds [(int)GROUPS.DEFAULT]);
			} else if (AudioCollection._instance != null) {
				AudioCollection._instance.Play ("ui_back");
			}
		}


		/// <summary>
		/// The quest is claimed within the group of the shown tab. The counter goes up before the
		/// request, so WaitAndRefresh also waits for this widget's animation.
		/// </summary>
		private void ClaimQuest (string questId)
		{
			QuestGroup questGroup = questsGroupsWarehouse.Find (currentTabId);
			claimingQuests++;
			Quest quest = questsWarehouse.Find (questId);
			SendKongEvent (quest);
			questsSystem.Claim (questGroup, quest, OnClaimOk, OnClaimError);
		}

		/// <summary>
		/// The description is read in English and the previous language is restored afterwards, so
		/// the event text does not depend on the player's language. Only gold and gems are summed:
		/// resources [gold, gems, gold] with amounts [10, 5, 20] give gold 30 and gems 5.
		/// </summary>
		private void SendKongEvent (Quest quest)
		{
			string questGroupId = currentTabId;
			LanguageCode lang = LanguageWrapper.CurrentLanguage ();
			LanguageWrapper.SwitchLanguage (LanguageCode.English);
			string questDescription = LanguageWrapper.Get (quest.Template.description + "_DESCRIPTION", LanguageSheetType.QUESTS);
			LanguageWrapper.SwitchLanguage (lang);

			int rewardGems = 0;
			int rewardGold = 0;
			for (int i = 0; i < quest.Template.reward_resource.Length; i++) {
				string resource = quest.Template.reward_resource [i];
				if (resource.Equals ("gold")) {
					rewardGold += quest.Template.reward_amount [i];
				} else if (resource.Equals ("gems")) {
					rewardGems += quest.Template.reward_amount [i];
				}
			}
		
			KongregateAPI.GetAPI ().Analytics.AddEvent ("task_completes", taskCollector.Collect (new object[] {
				quest.Id,
				questGroupId,
				questDescription,
				rewardGems,
				rewardGold
			}));
		}

		private void FinishClaimingAnimation ()
		{
			claimingQuests--;
		}

		/// <summary>
		/// The refresh runs in a coroutine so it can wait for claim animations to finish.
		/// </summary>
		private void OnClaimOk (CallQuestsClaim claimCall)
		{
			StartCoroutine (WaitAndRefresh ());

		}

		/// <summary>
		/// Waits one frame at a time until every claim animation has finished. Then it sends the
		/// claim event for the current tab and rebuilds the list and the badges.
		/// </summary>
		private IEnumerator WaitAndRefresh ()
		{
			while (claimingQuests > 0) {
				yield return new WaitForEndOfFrame ();
			}

			if (currentTabId == tabsIds [(int)GROUPS.DEFAULT]) {
				analyticsProvider.SendEvent (claimGlobal);
			} else if (currentTabId == tabsIds [(int)GROUPS.DAILY]) {
				analyticsProvider.SendEvent (claimDaily);
			}
			RefreshQuestsList (currentTabId);
			RefreshQuestsToClaim ();
		}

		/// <summary>
		/// Logs the error and refreshes the badges, but only while the menu is active in the
		/// hierarchy.
		/// </summary>
		private void OnClaimError (CallQuestsClaim claimCall)
		{
			if (gameObject.activeInHierarchy) {
				Debug.LogError ("CLAIM ERROR " + claimCall.errorCode);
				RefreshQuestsToClaim ();
			}
		}

		/// <summary>
		/// Stops and resets the countdown so it does not keep ticking after the menu is freed.
		/// </summary>
		public override void FreeResources ()
		{
			base.FreeResources ();
			countDown.Stop ();
			countDown.Reset ();
		}

		protected override void BlockingMenu ()
		{
		}

		protected override void UnBlockingMenu ()
		{
		}
	}
}
