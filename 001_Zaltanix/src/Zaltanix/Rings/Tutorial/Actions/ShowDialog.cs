/*
 * PlayMaker tutorial action that shows a character dialog. OnEnter parses the configured sheet
 * name into the LanguageSheetType used for localization, EnableDialog opens the popup, and the
 * action then finishes.
 */
using HutongGames.PlayMaker;
using Zaltanix.Controllers.Tutorial;
using Zaltanix.Rings.UI;
using Zaltanix.Rings.UI.Tutorial;
using Zaltanix.Lang;
using Zaltanix.Core.Game.AssetsProviders;
using UnityEngine;
using UnityEngine.UI;
namespace Zaltanix.Rings.Tutorial.Actions
{
	[ActionCategory("Zaltanix/Tutorial")]
	[Tooltip("Shows character dialog")]
	public class ShowDialog : FsmStateAction
	{
		[Tooltip("Character template id")]
		public FsmString translationSheetName;

		[Tooltip("Dialog localization tab")]
		public FsmString titleKey;

		[Tooltip("Dialog localization key")]
		public FsmString infoKey;

		/// <summary>
		/// Kept as a field so that EnableDialog and the ShowIntroDialog override can localize with
		/// it; it is parsed before EnableDialog runs so it is ready when they read it.
		/// </summary>
		protected LanguageSheetType sheet;

		public override void OnEnter ()
		{
			this.sheet = EnumBaseType.Parse<LanguageSheetType> (this.translationSheetName.Value);

			EnableDialog ();

			Finish ();
		}

		protected virtual void EnableDialog()
		{
			TutorialController tutorialController = Owner.GetComponent<TutorialController> ();

			TutorialPopupController popup = MenuProvider.GetMenu<TutorialPopupController>(TYPE_MENU.TutorialPopup);

			// Stored on the controller so that HideDialog and MainDialogSetText can reach this
			// popup later.
			tutorialController.currentPopup = popup;
			popup.Init (LanguageWrapper.Get (titleKey.Value, sheet), LanguageWrapper.Get (infoKey.Value, sheet), false);
			popup.Show ();


		}
	}
}
