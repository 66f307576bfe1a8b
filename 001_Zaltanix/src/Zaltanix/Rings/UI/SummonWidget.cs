/*
 * Shows a card for one gacha spin option: the localized name of its resource, a rarity range, how
 * many the player holds in green or red, and, when the spin amount is not one, a resource widget
 * with that amount. Unlike the boss card, its data is a snapshot with preloaded sprites and
 * amount, so it must be rebuilt and refreshed to show changes. Clicks send the spin id to a
 * callback, delayed by a fixed 0.1 seconds when click animations are enabled.
 */
using Zaltanix.ExtensionMethods;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.Rings.UI
{
    public class SummonWidget : BaseWidget
    {
        public DoozyUI.UIButton uiButton;
        public TextMeshProUGUI nameLabel;
        public TextMeshProUGUI quantityLabel;
        public Button button;
        public ResourceWidget resourceWidget;
        public TextMeshProUGUI starsLabel;
        public Image background;

        [SerializeField]
        private ParticleSystem particleFX;

        [SerializeField]
        private ParticleSystem raysParticleFX;

        [SerializeField]
        private Color greenColor;
        [SerializeField]
        private Color redColor;

        SummonWidgetData data
        {
            get { return (SummonWidgetData)baseData; }
            set { baseData = value; }
        }

        public override void Initialize(BaseWidgetData _data)
        {
            base.Initialize(_data);
            DoButton();
        }

        void DoButton()
        {
            if (button != null)
            {
                // Removing old listeners keeps re-initialization from adding a second
                // OnClickWidget call per click.
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(OnClickWidget);
                if (uiButton != null)
                    button.onClick.AddListener(uiButton.ExecuteButtonClick);
            }
        }

        void ClickedWidget()
        {
            if (data.onClickCallback != null)
                data.onClickCallback(data.spinGacha.id);
        }

        /// <summary>
        /// Returns the same id that clicks report, so callers can match a widget to its spin.
        /// </summary>
        public string GetRuneId()
        {
            return data.spinGacha.id;
        }

        public void OnClickWidget()
        {
            if (uiButton != null && uiButton.AreOnClickAnimationsEnabled)
            {
                // A fixed delay is used here rather than the button's reported animation duration.
                float _OffsetTime = 0.1f;
                LaunchFunction(_OffsetTime, ClickedWidget);
            }
            else
            {
                ClickedWidget();
            }
        }

        public void DisableParticles()
        {
            particleFX.gameObject.SetActive(false);
        }

        public void EnableParticles()
        {
            particleFX.gameObject.SetActive(true);
        }

        public override void Refresh()
        {
            quantityLabel.text = data.currentAmount.ToString();
            // Any positive holding shows green; zero or negative shows red.
            if (data.currentAmount > 0)
            {
                quantityLabel.color = greenColor;
            }else
            {
                quantityLabel.color = redColor;
            }
            // An amount of exactly one hides the resource widget, any other amount shows it with
            // that value; a missing resourceWidget is skipped in both branches.
            if (data.spinGacha.amount == 1 && resourceWidget != null)
            {
                resourceWidget.gameObject.SetActive(false);
            }
            else if (resourceWidget != null)
            {
                resourceWidget.gameObject.SetActive(true);
                resourceWidget.Initialize(new ResourceWidgetData(data.resourceIcon, data.spinGacha.amount, 0, null));
            }

            background.sprite = data.backgroundIcon;
            // The name key is "BU_" plus the upper-cased resource id of the spin, looked up in the
            // builder sheet.
            nameLabel.text = LanguageWrapper.Get("BU_" + data.spinGacha.resource.ToUpper(), LanguageSheetType.BUILDER);
            starsLabel.text = data.spinGacha.rarity_range;

            // The rays effect uses the same condition as the green label: at least one held.
            if (data.currentAmount >= 1)
            {
                raysParticleFX.gameObject.SetActive(true);
            }
            else
            {
                raysParticleFX.gameObject.SetActive(false);
            }
        }

        protected override void BlockingWidget()
        {
        }

        protected override void UnBlockingWidget()
        {
        }   
    }

    public class SummonWidgetData : BaseWidgetData
    {
        /// <summary>
        /// All values are stored as given and never re-read, so currentAmount and the sprites stay
        /// as they were at construction.
        /// </summary>
        public zaltanix.corebase.GachaSpinStaticModel spinGacha;
        public int currentAmount;
        public System.Action<string> onClickCallback;

        public Sprite resourceIcon;
        public Sprite backgroundIcon;

        public SummonWidgetData(zaltanix.corebase.GachaSpinStaticModel _spinGacha, Sprite _resourceIcon, Sprite _backgroundIcon, int _currentAmount, System.Action<string> _onClickCallback)
        {
            spinGacha = _spinGacha;
            backgroundIcon = _backgroundIcon;
            resourceIcon = _resourceIcon;
            currentAmount = _currentAmount;
            onClickCallback = _onClickCallback;
        }
    }
}
