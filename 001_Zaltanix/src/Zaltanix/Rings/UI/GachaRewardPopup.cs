/*
 * Shows the prizes of a gacha pull as a grid of widgets revealed one by one. Setup builds each
 * widget, a ring view for prizes whose json starts with "ring_" and an offer widget otherwise,
 * then detaches them all so the grid starts empty; Setup therefore has to run before the popup is
 * enabled. On enable a coroutine re-parents each widget in turn with a delay, then starts the
 * background particles and shows the pickup button. Dispose, also reached through FreeResources,
 * stops the coroutine and destroys the widgets.
 */
using System.Collections;
using System.Collections.Generic;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.Gacha;
using Zaltanix.Rings.Items;
using zaltanix;
using zaltanix.coreserver.calls.gachas;
using zaltanix.corebase;
using zaltanix.inapp;
using UnityEngine;
using Zenject;

namespace Zaltanix.Rings.UI
{
    public class GachaRewardPopup : BasePopupUI, System.IDisposable
    {
        #region Injects
        [Inject(Id = "localplayer")] private IGameDynamicModel _iGameDynamicModel;
        #endregion

        #region Public Variables
        public Zaltanix.Rings.Base.RingsGameDynamicModel _gameDynamicModel => (RingsGameDynamicModel)_iGameDynamicModel;
        #endregion

        [Inject] private IAssetProvider assetProvider;
        [Inject] private SalesSystem salesSystem;
        [Inject] private IGameStaticModel gameStaticModel;
        [SerializeField] private GameObject smallItemPrefab;
        [SerializeField] private GameObject bigItemPrefab;
        [SerializeField] private Transform parentGrid;
        [SerializeField] private ParticleSystem bgParticles;
        [SerializeField] private GameObject pickupButton;
        [SerializeField] private GameObject gachaRingViewPrefab;
        /// <summary>
        /// Pause between consecutive reveals; with the default 0.15 s, six prizes take 0.9 s before
        /// the pickup button shows.
        /// </summary>
        [SerializeField] private float widgetsDelay = 0.15f;
        private List<GameObject> widgets;
        private List<GachaPrizesModel> prizes;
        /// <summary>
        /// Handle kept so Dispose can stop the reveal partway.
        /// </summary>
        private Coroutine animateWidgetsRoutine;

        public SalePopupAnimationController anim;

        #region Unity
        /// <summary>
        /// The pickup button stays hidden until AnimateWidgets has shown every widget.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            pickupButton.SetActive(false);
        }

        protected override void InitializeAfterEnable()
        {
            anim.Play();
            animateWidgetsRoutine = StartCoroutine(AnimateWidgets());
        }
        #endregion

        public void Setup(List<GachaPrizesModel> prizes)
        {
            // Particles stay off until every widget has been revealed.
            bgParticles.Stop();
            this.prizes = prizes;
            SetupWidgets(prizes);
        }

        private void OnEndTime()
        {
            GoBackMenu();
        }

        /// <summary>
        /// Example: prizes [coins, ring, coins] produce offer, ring, offer in that order; SetAsLast
        /// runs on each offer widget when it is made and again on the latest one after each ring.
        /// </summary>
        private void SetupWidgets(List<GachaPrizesModel> prizes)
        {
            widgets = new List<GameObject>();
            OfferWidget offerWidget = null;
            for (int i = 0; i < prizes.Count; i++)
            {
                GachaPrizesModel prize = prizes[i];

                GameObject go;
                if (prize.json.StartsWith("ring_"))
                {
                    go = Instantiate(gachaRingViewPrefab, parentGrid);
                    RingsRingIconGachaView ringIcon = go.GetComponent<RingsRingIconGachaView>();
                    var staticModel = (RingsGameStaticModel)gameStaticModel;
                    ItemRingStaticModel ringModel = staticModel.GetRingModel(prize.json);

                    ringIcon.Setup(assetProvider, prize, ringModel);

                    widgets.Add(go);
                    if (offerWidget != null)
                    {
                        offerWidget.SetAsLast();
                    }
                    continue;
                }
                else //COINS BASICALLY
                {
                    go = Instantiate(smallItemPrefab, parentGrid);
                    offerWidget = go.GetComponent<OfferWidget>();
                    // The amount is wrapped in a TextMeshPro color tag, and the icon is loaded by
                    // the prize's json name.
                    offerWidget.Init(string.Format("<color=#ffff00>{0}</color>", prize.value), string.Empty, 
                        assetProvider.ProvideResourceByName<Sprite>(ConfigResources.GetIconDefault(prize.json), false, CleanType.HARD));
                    widgets.Add(go);
                    offerWidget.SetAsLast();
                }               
            }
            parentGrid.DetachChildren();
        }

        /// <summary>
        /// Only offer widgets play the sound and their animation; ring views just appear when
        /// re-parented.
        /// </summary>
        private IEnumerator AnimateWidgets()
        {
            foreach (GameObject widget in widgets)
            {
                widget.transform.SetParent(parentGrid.transform);
                OfferWidget offerWidget = widget.GetComponent<OfferWidget>();
                if(offerWidget != null)
                {
                    if (AudioCollection._instance != null)
                    {
                        AudioCollection._instance.Play("ui_build_summon");
                    }
                    offerWidget.Play();
                }
                yield return new WaitForSeconds(widgetsDelay);
            }
            bgParticles.Play();
            pickupButton.SetActive(true);
        }

        /// <summary>
        /// Detaching first empties the grid before each widget is destroyed.
        /// </summary>
        public void Dispose()
        {
            if (animateWidgetsRoutine != null)
            {
                StopCoroutine(animateWidgetsRoutine);
                animateWidgetsRoutine = null;
            }
            parentGrid.DetachChildren();
            foreach (GameObject widget in widgets)
            {
                Destroy(widget);
            }
        }

        public override void FreeResources()
        {
            base.FreeResources();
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
