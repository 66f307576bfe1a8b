/*
 * Toggles battle pause by setting Time.timeScale to 0 and back, swapping the pause and play icons,
 * and opening PauseBattleMenu on pause. Awake subscribes to the message bus back-button event and
 * OnDestroy releases it. That event pauses the battle, or resumes it through the menu's Continue
 * so the menu closes as well. While the tutorial flag is set, the icons are drawn half transparent
 * and clicks are ignored.
 */
using System;
using Zaltanix.Rings.Player;
using Zaltanix.Messaging;
using UnityEngine.UI;
using UnityEngine;
using Zaltanix.Rings.Battle;
using Zenject;
using input = zaltanix.input;
using Zaltanix.Rings.Config;
using Zaltanix.Tasks;
using Zaltanix.Core.Game.Utils;

namespace Zaltanix.Rings.UI
{
    public class PauseButton : MonoBehaviour
    {
        #region INJECT
        [Inject]
        input.InputController inputController;
        [Inject]
        IMessageBus bus;
        [Inject]
        BattleManager battleManager;
        #endregion

        #region SERIALIZEFIELDS
        [SerializeField] GameObject pauseIcon;        
        [SerializeField] GameObject playIcon;
        [SerializeField] PauseBattleMenu pauseBattleMenu;
        #endregion

        #region PRIVATE
        bool paused;
        float timeScale=1.0f;        
        #endregion

        #region PUBLIC
        void Awake()
        {
            // The flag is checked only once here, so the icon alpha does not follow later changes
            // to the tutorial flag.
            if (TaskInitTutorial.TutorialRunnig)
            {
                playIcon.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
                pauseIcon.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
            }
            else
            {
                playIcon.GetComponent<Image>().color = new Color(1, 1, 1, 1f);
                pauseIcon.GetComponent<Image>().color = new Color(1, 1, 1, 1f);
            }

            bus.Subscribe<OnBackButtonPressedEvent>(OnEscapeButtonClick);
        }

        void OnDestroy() {
            bus.UnSubscribe<OnBackButtonPressedEvent>(OnEscapeButtonClick);
        }

        void OnEscapeButtonClick(IMessageBusEvent data) {
            // The event is ignored while this button is hidden in the hierarchy or no battle is
            // running.
            if (this.gameObject.activeInHierarchy && battleManager.battleRunning) {
                if (!paused) OnButtonClick();
                else pauseBattleMenu.OnContinueButtonClick();
            }
        }

        public void OnButtonClick() {
            if (TaskInitTutorial.TutorialRunnig) { return; }

            if (paused) {
                Time.timeScale = timeScale;
                paused = false;        
                pauseIcon.SetActive(true);
                playIcon.SetActive(false);
            }
            else {
                // Keeps the current scale, such as 1.894 from TimeButton, so resuming restores it
                // instead of forcing 1.
                timeScale = Time.timeScale;
                Time.timeScale = 0;
                paused = true;               
                pauseIcon.SetActive(false);
                playIcon.SetActive(true);
                pauseBattleMenu.ShowMenu();
            }
        }
        #endregion
    }
}
