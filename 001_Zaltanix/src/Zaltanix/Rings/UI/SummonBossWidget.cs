/*
 * Shows a card for summoning a boss: its name, background, the resource cost beside how much the
 * player holds, and either an active button or a locked state with a countdown to an end time. The
 * data type computes most values on read from the boss model, the user's resource amount and the
 * server clock, so each Refresh reflects current state. When the countdown completes, Restart
 * leaves countdown mode and refreshes, re-arming the countdown only if time remains. Clicks pass
 * the boss id to a callback, delayed by the button's click-animation duration when those
 * animations are enabled.
 */
using Zaltanix.ExtensionMethods;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Rings.Player;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.Rings.UI
{
    public class SummonBossWidget : BaseWidget
    {
        public DoozyUI.UIButton uiButton;
        public TextMeshProUGUI nameLabel;
        public Button button;
        public ResourceWidget resourceWidget;
        public ResourceWidget resourceWidgetHave;
        public Image background;
        public TextMeshProUGUI countDownLabel;
        public CountDown countDown;

        [SerializeField]
        private ParticleSystem particleFX;

        SummonBossWidgetData data
        {
            get { return (SummonBossWidgetData)baseData; }
            set { baseData = value; }
        }

        public override void Initialize(BaseWidgetData _data)
        {
            base.Initialize(_data);
            // Only the button is wired here; the countdown is started separately through
            // InitializeCountDown.
            DoButton();
        }

        void DoButton()
        {
            if (button != null)
            {
                // Clearing listeners first keeps repeated Initialize calls from stacking duplicate
                // click handlers.
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(OnClickWidget);
                // The UIButton click is added as a second listener, so it runs after
                // OnClickWidget.
                if (uiButton != null)
                    button.onClick.AddListener(uiButton.ExecuteButtonClick);
            }
        }

        void ClickedWidget()
        {
            if (data.onClickCallback != null)
                data.onClickCallback(data.id);
        }

        public void OnClickWidget()
        {
            // With click animations enabled the callback is deferred by their duration so the
            // animation plays first; otherwise it fires at once.
            if (uiButton != null && uiButton.AreOnClickAnimationsEnabled)
            {
                float _OffsetTime = uiButton.GetOnClickAnimationsDuration;
                LaunchFunction(_OffsetTime, ClickedWidget);
            }
            else
            {
                ClickedWidget();
            }
        }

        public void InitializeCountDown()
        {
            // Does nothing before data has been set, and starts a countdown only when the data is
            // in countdown mode.
            if (data == null) return ;

             if (data.countDownMode)
             {
                 InitCountDown();
             }
        }

        public void DisableParticles()
        {
            particleFX.gameObject.SetActive(false);
        }

        public override void Refresh()
        {
            // The effect marks the summon as affordable: e.g. holding 30 against a cost of 30
            // turns it on, 29 turns it off; SetWidgetMode below turns it off again in countdown
            // mode.
            if (data.currentAmount >= data.bossAmount)
            {
                particleFX.gameObject.SetActive(true);
            }
            else
            {
                particleFX.gameObject.SetActive(false);
            }
            
            // Both resource widgets use the same icon, one showing the cost and one the amount
            // held.
            resourceWidget.Initialize( new ResourceWidgetData(data.resourceIcon, data.bossAmount, 0, null) );
            resourceWidgetHave.Initialize( new ResourceWidgetData(data.resourceIcon, data.currentAmount, 0, null) );

            background.sprite = data.backgroundIcon;
            nameLabel.text = data.nameBoss;
            countDownLabel.text = data.totalMinutes;
            SetWidgetMode();
        }

        public void SetWidgetMode()
        {
           // Countdown mode shows the timer, hides the particles and blocks the button; otherwise
           // the timer is hidden and the button is made interactable.
           if(data.countDownMode)
           {
                countDownLabel.gameObject.SetActive(true);
                DisableParticles();
                BlockWidget();

            } else {
                countDownLabel.gameObject.SetActive(false);
                UnBlockWidget();
           }
        }

        public void InitCountDown()
        {
            // Stopping first keeps a previous run from firing its callbacks alongside the new one;
            // Restart is passed as the completion callback.
            countDown.Stop();
            countDown.Init(data.GetTime(), UpdateLabel,Restart);
            countDown.StartCountDown();
		}

        void Restart()
        {
            // The server clock is re-read here, so countdown mode ends only once server time has
            // reached endTime; if time still remains the widget stays locked and a new countdown
            // starts with the remaining time.
            if (data.GetTime().TotalSeconds <= 0)
                data.countDownMode = false;
            Refresh();
            if ( data.GetTime().TotalSeconds > 0)
            {
                InitializeCountDown();
            }
        }

        void UpdateLabel(System.TimeSpan time)
        {
            countDownLabel.text = time.ToUnits(-1, RingsMiscExtensions.TIME_UNIT.SECOND, RingsMiscExtensions.TIME_UNIT.DAY, true);
        }

        protected override void BlockingWidget()
        {
            button.interactable = false;
        }

        protected override void UnBlockingWidget()
        {
            button.interactable = true;
        }
    }

    public class SummonBossWidgetData : BaseWidgetData
    {
        private BossSummonInfoModel bossInfo;
        private IAssetProvider assetProvider;
        public System.Action<string> onClickCallback;

        zaltanix.corebase.user.UserController userController;
        zaltanix.coreserver.controllers.ServerTimeController serverTime;

        /// <summary>
        /// Compared against server time, not the local clock, by GetTime.
        /// </summary>
        public System.DateTime endTime;

        public bool countDownMode;
        public SummonBossWidgetData(BossSummonInfoModel _bossInfo, IAssetProvider _assetProvider,
            zaltanix.corebase.user.UserController _userController, 
            zaltanix.coreserver.controllers.ServerTimeController _serverTime, System.DateTime _endTime, bool _countDownMode, System.Action<string> _onClickCallback)
        {
            serverTime = _serverTime;
            countDownMode = _countDownMode;
            endTime = _endTime;
            userController = _userController;
            bossInfo = _bossInfo;
            assetProvider = _assetProvider;
            onClickCallback = _onClickCallback;
        }

        public string totalMinutes
        {
            get {
                // Formatted with the same arguments as the ticking label, so the initial text and
                // the live one match.
                return GetTime().ToUnits(-1, RingsMiscExtensions.TIME_UNIT.SECOND, RingsMiscExtensions.TIME_UNIT.DAY, true);
            }
        }

        public System.TimeSpan GetTime()
        {
            System.DateTime dateNow = serverTime.GetServerTime();
            // Negative once server time passes endTime; e.g. an end of 12:00 and a server time of
            // 11:58 give two minutes.
            System.TimeSpan dateSub = endTime.Subtract(dateNow);
            return dateSub;
        }

        public string idResource
        {
            get {
                return bossInfo.id_resource;
            }
        }

        public int bossAmount
        {
            get { return bossInfo.amount_resource; }
        }

        public int currentAmount
        {
            get {
                // Read from the user controller on each access, so every Refresh sees the current
                // amount.
                return userController.GetResourceAmount(idResource);
            }
        }
        
        public Sprite backgroundIcon
        {
            get {
                // Background sprites are found by the name "BACKGROUND_" followed by the boss id.
                return assetProvider.ProvideResourceByName<Sprite>("BACKGROUND_" + bossInfo.id);
            }
        }

        public Sprite resourceIcon
        {
            get {
                return WidgetHelpers.GetCraftingIcon(idResource, assetProvider);
            }
        }

        public string nameBoss
        {
            // The display name comes from the key of the boss id plus "_NAME" in the characters
            // sheet.
            get { return LanguageWrapper.Get(bossInfo.id + "_NAME", LanguageSheetType.CHARACTERS); }
        }

        public string id
        {
            get { return bossInfo.id; }
        }
    }
}
