/*
 * Drives a reward popup for activity quests. Initialize wires the close and buy buttons.
 * InitializeAfterEnable plays the popup animation, then DoActivityWidget copies the widget's
 * progress figures into the texts and turns on the buy button only when a reward is waiting. Buy
 * hands the claim to the widget, and a successful callback returns to the previous menu.
 * FreeResources calls Dispose, which removes the buy listener, so Initialize must run again before
 * Buy can be reached; closing is refused while the widget's collect animation runs.
 */
using Zaltanix.Core.Analytics;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Base.Systems;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.Utils;
using DG.Tweening;
using DoozyUI;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;

namespace Zaltanix.Rings.UI
{
    public class ActivityRewardMenuUI : BaseMenuUI, IDisposable
    {
        [Inject] private QuestsSystem questsSystem;
        [Inject] private IWarehouse<Zaltanix.Core.Game.Base.Model.Quests.Quest> questsWarehouse;
        [Inject] public IAssetProvider assetProvider;
        [Inject(Id = "localplayer")] private zaltanix.corebase.IGameDynamicModel _iGameDynamicModel;

        /// <summary>
        /// Casts the injected "localplayer" model on each access; if the injected model is of
        /// another type, the cast throws InvalidCastException.
        /// </summary>
        public RingsGameDynamicModel _gameDynamicModel => (RingsGameDynamicModel)_iGameDynamicModel;

        [SerializeField] private TextMeshProUGUI title;

        [SerializeField] private TextMeshProUGUI subTitle;

        [SerializeField] private TextMeshProUGUI progress;

        [SerializeField] private TextMeshProUGUI bubbleText;

        [SerializeField] private TextMeshProUGUI totalCompleted;
        [SerializeField] private TextMeshProUGUI discountAmount;

        [SerializeField] private Button buyButton;
        [SerializeField] private ParticleSystem buyButtonParticle;

        [SerializeField] private GameObject smallItemPrefab;
        [SerializeField] private GameObject bigItemPrefab;


        /// <summary>
        /// Seconds that AnimateWidgets waits; 0.15 by default and editable in the Inspector.
        /// </summary>
        [SerializeField] private float widgetsDelay = 0.15f;
        [SerializeField] private Transform parentGrid;
        [SerializeField] private ParticleSystem bgParticles;
        List<GameObject> widgets;
        public SalePopupAnimationController anim;
        public ActivityRewardWidget activityRewardWidget;

        private void DoActivityWidget()
        {
            // The widget must be initialized first, because every field read below comes from the
            // state it builds here.
            activityRewardWidget.Initialize(new ActivityRewardWidgetData(true, true));

            // currentPercent is a fraction: 0.75 becomes 75 and the text "75%".
            progress.text = (activityRewardWidget.currentPercent * 100).ToString() + "%";
            // The localized template receives the completed count and then the total, for example
            // 3 and 5.
            totalCompleted.text = String.Format(LanguageWrapper.Get("BU_ACTIVITY_QUEST_COLLECTED", LanguageSheetType.BUILDER),
                activityRewardWidget.currentCompleted, activityRewardWidget.total);

            // The buy button and its particle effect are on only while needToComplete is true, so
            // there is nothing to press when no reward is waiting.
            if (!activityRewardWidget.needToComplete)
            {
                buyButtonParticle.Stop();
                buyButton.interactable = false;
            }
            else
            {
                buyButtonParticle.Play();
                buyButton.interactable = true;
            }

            // When everything is complete the bubble text keeps its current value; otherwise it
            // shows the pending or not-pending message depending on needToComplete.
            if (!activityRewardWidget.allComplete)
            {
                if (activityRewardWidget.needToComplete)
                {
                    bubbleText.text = LanguageWrapper.Get("BU_ACTIVITY_BUBBLE_HAVE_PENDENT", LanguageSheetType.BUILDER);
                }
                else
                {
                    bubbleText.text = LanguageWrapper.Get("BU_ACTIVITY_BUBBLE_HAVE_NOT_PENDENT", LanguageSheetType.BUILDER);
                }
            }
        }





        private void OnCloseButton()
        {
            if (AudioCollection._instance != null)
            {
                AudioCollection._instance.Play("ui_click");
            }

            // The click sound plays before this check, so a close press is still heard when it is
            // ignored during the collect animation.
            if (activityRewardWidget.inCollectAnimation)
                return;

            GoBackMenu();
        }

        public override void Initialize()
        {
            base.Initialize();

            if (closeButton != null)
            {
                // Clearing the listeners before adding keeps repeated Initialize calls from
                // stacking duplicate close handlers; the DoozyUI click runs after OnCloseButton
                // because it is added second.
                closeButton.onClick.RemoveAllListeners();
                closeButton.onClick.AddListener(OnCloseButton);
                UIButton buttonDoozy = closeButton.GetComponent<DoozyUI.UIButton>();
                if (buttonDoozy != null && buttonDoozy != null)
                {
                    closeButton.onClick.AddListener(buttonDoozy.ExecuteButtonClick);
                }
            }
            
            bgParticles.Stop();

            // The same reset for the buy button, whose listeners Dispose removes again.
            buyButton.onClick.RemoveAllListeners();
            buyButton.onClick.AddListener(Buy);
        }

        protected override void InitializeAfterEnable()
        {
            anim.Play();
            DoActivityWidget();
            StartCoroutine(AnimateWidgets());
        }

        private void OnEndTime()
        {
            GoBackMenu();
        }



        private IEnumerator AnimateWidgets()
        {
            yield return new WaitForSeconds(widgetsDelay);

        }



        private void Buy()
        {
            if (!activityRewardWidget.inCollectAnimation)
            {

                // The check above stops a second claim from starting while the widget still
                // animates the previous one; the callback's flag chooses between OnSuccess and
                // OnFail.
                activityRewardWidget.Claim((bool success) =>
                {
                    if (success)
                        OnSuccess();
                    else OnFail();
                });
            }

        }

        private void OnSuccess()
        {
            // Passes 0.5 and a callback that returns to the previous menu.
            LaunchFunction(.5f, () =>
            {
                GoBackMenu();
            });
        }

        private void OnFail()
        {
            Debug.Log("fail");
        }



        public void Dispose()
        {
            StopCoroutine(AnimateWidgets());

            // Removes the Buy listener added in Initialize.
            buyButton.onClick.RemoveAllListeners();
        }

        public override void FreeResources()
        {

            base.FreeResources();
            // Runs after the base cleanup, so the buy button loses its listener whenever the menu
            // frees its resources.
            Dispose();
        }



        protected override void BlockingMenu()
        {
        }

        protected override void UnBlockingMenu()
        {
        }
    }

}
