/*
 * Shows the daily retention streak as a row of day widgets driven by the RETENTION_QUESTS quest
 * group. Refresh works out the current day from how many quests remain in the group's data, binds
 * each widget to its template quest, and disables spare widgets. On enable, the current day's
 * widget grows and switches to main mode, while past days are set to old mode and past and future
 * days shrink slightly. Claiming a day's quest goes through QuestsSystem and returns to the
 * previous menu on success and on error. ShouldShowDailyStreak lets callers check first whether
 * anything is waiting to be claimed.
 */
using Zaltanix.Rings.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Core.Game.Base.Systems;
using System;
using zaltanix.coreserver.calls;
using zaltanix.corebase;
using zaltanix.coreserver.calls.quests;

namespace Zaltanix.Rings.UI
{
    public class DailyStreakPopupUI : BasePopupUI
    {
        [Inject]
        public IAssetProvider assetProvider;

        [Inject]
        private IGameStaticModel _gameStaticModel;

        [Inject]
        private QuestsSystem questsSystem;

        [Inject]
        private IWarehouse<QuestGroup> questsGroupsWarehouse;

        [Inject]
        private IWarehouse<Quest> questsWarehouse;

        public List<DailyWidget> dailyWidgets;
        public DailyWidget bigWidget;

        /// <summary>
        /// 1-based day, set by Refresh and read by both animations, so Refresh (through Initialize)
        /// must run before the popup is enabled.
        /// </summary>
        private int currentDay = 1;
        private string questGroup = "RETENTION_QUESTS";


        public override void FreeResources()
        {
            base.FreeResources();
            foreach(DailyWidget daily in dailyWidgets)
            {
                daily.FreeResources();
            }
        }

        public override void Initialize()
        {
            base.Initialize();
            Refresh();
        }

        /// <summary>
        /// Both animations index dailyWidgets with currentDay, which needs currentDay to be no
        /// greater than dailyWidgets.Count.
        /// </summary>
        protected override void InitializeAfterEnable()
        {
            base.InitializeAfterEnable();
            StopCoroutine(nameof(DoMainAnimation));
            StopCoroutine(nameof(DoOldAnimation));
            StartCoroutine(DoMainAnimation());
            StartCoroutine(DoOldAnimation());
        }

        /// <summary>
        /// Widgets before the current day get old mode at once. After a 0.2 s wait, those and all
        /// later widgets are lerped from scale 1 toward 0.95 over about 0.5 s, leaving the current
        /// day at its own scale.
        /// </summary>
        IEnumerator DoOldAnimation()
        {
            List<DailyWidget> oldWidgets = new List<DailyWidget>();
            for (int i = 0; i < currentDay - 1; i++)
            {
                DailyWidget daily = dailyWidgets[i];
                oldWidgets.Add(daily);

            }
            foreach(DailyWidget daily in oldWidgets)
            {
                daily.SetOldMode();
            }
            List<DailyWidget> futureWidgets = new List<DailyWidget>();
            for (int i = currentDay; i < dailyWidgets.Count; i++)
            {
                DailyWidget daily = dailyWidgets[i];
                futureWidgets.Add(daily);
            }

            yield return new WaitForSeconds(0.2f);
            float scaleDuration = 0.5f;
            Vector3 actualScale = new Vector3(1f, 1f, 1f);
            Vector3 newSize = new Vector3(0.95f, 0.95f, 1f);
            // t advances by the frame's share of scaleDuration, so the loop lasts about 0.5 s
            // whatever the frame rate.
            for (float t = 0.0f; t < 1.0f; t += Time.deltaTime / scaleDuration)
            {
                foreach(DailyWidget daily in oldWidgets)
                {
                    daily.transform.localScale = Vector3.Lerp(actualScale, newSize, t);
                }
                foreach (DailyWidget daily in futureWidgets)
                {
                    daily.transform.localScale = Vector3.Lerp(actualScale, newSize, t);
                }
                yield return null;
            }
        }

        /// <summary>
        /// Waits 0.2 s, lerps the current day's widget toward 1.2 scale over about 0.15 s, and
        /// switches it to main mode only after the growth loop ends.
        /// </summary>
        IEnumerator DoMainAnimation()
        {
            DailyWidget widget = dailyWidgets[currentDay - 1];
            Transform trans = widget.transform;
            yield return new WaitForSeconds(0.2f);
            float scaleDuration = 0.15f;
            Vector3 actualScale = new Vector3(1f, 1f, 1f);
            Vector3 newSize = new Vector3(1.2f, 1.2f, 1f);
            for (float t = 0.0f; t < 1.0f; t += Time.deltaTime/ scaleDuration)
            {
                trans.localScale = Vector3.Lerp(actualScale, newSize, t);
                yield return null;
            }
            widget.SetMainMode();
        }

        /// <summary>
        /// True when any quest still listed in the group's data is completed but not claimed; false
        /// when the group is missing or has nothing to claim.
        /// </summary>
        public bool ShouldShowDailyStreak()
        {
            QuestGroup group = questsGroupsWarehouse.Find(questGroup);
            if (group != null)
            {
                for (int i = 0; i < group.Data.quests.Length; i++)
                {
                    string q = group.Data.quests[i];
                    Quest quest = questsWarehouse.Find(q);
                    if (quest.IsCompleted && !quest.IsClaimed)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        void Refresh()
        {
            QuestGroup group = questsGroupsWarehouse.Find(questGroup);
            if (group != null)
            {
                // Claimed days leave the data list, so the day follows from what remains out of 5.
                // For example, 3 left gives 5 - 3 = 2, so day 3. 5 or more left gives day 1, and 0
                // left is clamped to day 5.
                currentDay = Mathf.Clamp(5 - group.Data.quests.Length, 0, 4);
                currentDay++;
                int index = 0;
                for (int i = 0; i < group.Template.quests.Length && i < dailyWidgets.Count; i++)
                {
                    QuestStaticModel quest = _gameStaticModel.GetQuest(group.Template.quests[i]);
                    string dataQuestId = string.Empty;
                    
                    // Data quests line up with template quests from the current day on: on day 3,
                    // template index 2 maps to data index 0. Earlier days keep an empty id.
                    if(i >= (currentDay - 1))
                    {
                        dataQuestId = group.Data.quests[i- (currentDay - 1)];
                    }
                    if (quest != null && i < dailyWidgets.Count)
                    {
                        // index + 1 is the displayed day number. It only advances for quests found
                        // in the static model, so a missing quest shifts later numbers down.
                        DailyWidgetData data = new DailyWidgetData(index + 1, quest, dataQuestId, questsSystem, assetProvider, CollectQuest);
                        dailyWidgets[i].Initialize(data);
                        dailyWidgets[i].Enable();
                        index++;
                    }
                }
                for (int i = index; i < dailyWidgets.Count; i++)
                {
                    dailyWidgets[i].Disable();
                }
            }
        }

        void CollectQuest(string questId)
        {

            QuestGroup group = questsGroupsWarehouse.Find(questGroup);
            // Both the success and the error callback close the popup, so a failed claim is only
            // logged.
            questsSystem.Claim(group, questsWarehouse.Find(questId), OnClaimOk, OnClaimError);

        }

        void OnClaimOk(CallQuestsClaim claimCall)
        {
            GoBackMenu();
            
        }

        void OnClaimError(CallQuestsClaim claimCall)
        {
            Debug.LogError("CLAIM ERROR " + claimCall.errorCode);
            GoBackMenu();
        }
    }
}
