/*
 * Handles Escape, which Unity also reports for the Android back button: it always posts a
 * back-pressed event on the message bus and, outside the tutorial, closes the open popup or acts
 * on the current menu. On the game menu it shows a native quit alert whose handlers unsubscribe on
 * any answer; only the positive button quits.
 */
using UnityEngine;
using Zaltanix.Rings.UI;
using Zaltanix.Messaging;
using Zenject;

namespace zaltanix.input{
	public class InputController : MonoBehaviour{
        [Inject]
       IMessageBus bus;

		void Update () {

			if(Input.GetKeyDown(KeyCode.Escape))
			{
                bus.Notify(new OnBackButtonPressedEvent());

				// During the tutorial only the bus event is sent. A chat widget popup is not
				// closed; the current menu is handled instead.
				if(!Zaltanix.Tasks.TaskInitTutorial.TutorialRunnig)
				{
					//Si hay un popup abierto (options, stats etc...)
					if(MenuProvider.currentPopup != null && MenuProvider.currentPopup.GetType() != typeof(ChatWidget))
					{
						MenuProvider.DisablePopup();	
					}
					else
					{
						BaseMenuUI currentMenu = MenuProvider.currentMenu;
						
						if(currentMenu != null)
						{
							// These are exact type checks, so subclasses of these menus go back
							// through GoBackMenu.
							if(currentMenu.GetType() == typeof(EndBattleMenu))
							{
								((EndBattleMenu)currentMenu).OnQuitButtonClick();
							}
							else if(currentMenu.GetType() == typeof(GameMenuUI))
							{
								ShowQuitAlert();
							}
							else
							{
								MenuProvider.GoBackMenu();	
							}
						}
					}	
				}
			}			
		}

        public void ShowQuitAlert(){
            string title = Language.Get("NA_QUIT_ALERT_TITLE", "NATIVE");
            string message = Language.Get("NA_QUIT_ALERT_MESSAGE", "NATIVE");
            string positive = Language.Get("NA_QUIT_ALERT_POSITIVE_BUTTON", "NATIVE");
            string negative = Language.Get("NA_QUIT_ALERT_NEGATIVE_BUTTON", "NATIVE");


            Prime31.EtceteraAndroidManager.alertButtonClickedEvent += OnQuitAlertClick;
            Prime31.EtceteraAndroidManager.alertCancelledEvent += ClearCallbackAlert;
            Prime31.EtceteraAndroid.showAlert(title,message,positive,negative);
        }

        void ClearCallbackAlert (){
            Prime31.EtceteraAndroidManager.alertButtonClickedEvent -= OnQuitAlertClick;
            Prime31.EtceteraAndroidManager.alertCancelledEvent -= ClearCallbackAlert;
        }

        void OnQuitAlertClick (string texto){
            ClearCallbackAlert();
            // The plugin reports the clicked button's text, so it is compared with the positive
            // label looked up again.
            if(texto == Language.Get("NA_QUIT_ALERT_POSITIVE_BUTTON", "NATIVE")){
                Application.Quit();
            }
            
        }
	}
}
