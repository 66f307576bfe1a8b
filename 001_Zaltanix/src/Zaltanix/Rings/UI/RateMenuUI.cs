/*
 * Rate prompt: it shows the question panel, saves the app version in player prefs and sends a show
 * event. "No" swaps in a feedback email panel. Both the email and rate buttons save 2 under
 * ALLOW_SHOW_RATE_MENU, send an event and close the menu.
 */
using UnityEngine;
using Prime31;
using zaltanix.coreserver.calls;
using Zaltanix.Core.Analytics;
using zaltanix.coreserver;
using zaltanix.corebase.user;
using zaltanix.corebase;
using Zenject;

namespace Zaltanix.Rings.UI
{
    public class RateMenuUI : BaseMenuUI
    {
		[Inject]
		UserController userController;

		[Inject]
		GameSettings _gameSettings;

		[SerializeField]
		GameObject questionGO;
		[SerializeField]
		GameObject emailGO;

        public override void Initialize ()
        {
            base.Initialize ();
			questionGO.SetActive (true);
			emailGO.SetActive (false);
			// The version is stored as a float under its own key, separate from the
			// ALLOW_SHOW_RATE_MENU value.
			PlayerPrefs.SetFloat("ALLOW_SHOW_RATE_MENU_VERSION", _gameSettings.APP_VERSION);
			PlayerPrefs.Save ();
			analyticsProvider.SendEvent(new DesignEvent("RATEMENU:SHOW"));
        }

		public void OnNoButtonClick(){
			questionGO.SetActive (false);
			emailGO.SetActive (true);
		}

		public void OnEmailButtonClick(){
			string subject = Language.Get ("NA_FEEDBACK_EMAIL_TITLE", "NATIVE");
			string emailBody = string.Format (Language.Get ("NA_BAN_USER_EMAIL_BODY", "NATIVE"), userController.GetNick ());
			// Feedback opens the Android email composer, with the user's nick formatted into the
			// body template.
			EtceteraAndroid.showEmailComposer (ConfigGeneral.EMAIL_FEEDBACK, subject, emailBody, false);
			PlayerPrefs.SetInt ("ALLOW_SHOW_RATE_MENU", 2);
			PlayerPrefs.Save ();
			analyticsProvider.SendEvent(new DesignEvent("RATEMENU:EMAIL"));
			GoBackMenu ();
		}

		public void OnYesButtonClick(){
			Application.OpenURL (_gameSettings.URL_GOOGLE_PLAY);
			PlayerPrefs.SetInt ("ALLOW_SHOW_RATE_MENU", 2);
			PlayerPrefs.Save ();
			analyticsProvider.SendEvent(new DesignEvent("RATEMENU:RATE"));
			GoBackMenu ();
		}

		protected override void BlockingMenu ()
		{
		}

		protected override void UnBlockingMenu ()
		{
		}
    }

}
