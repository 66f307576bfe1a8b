/*
 * PlayMaker tutorial action that replaces the intro popup's text with the string localized from
 * textKey on the TUTORIAL sheet.
 */
using HutongGames.PlayMaker;
using Zaltanix.Controllers.Tutorial;
using Zaltanix.Rings.UI;
using Zaltanix.Rings.UI.Tutorial;
using Zaltanix.Lang;
using UnityEngine;
using UnityEngine.UI;
namespace Zaltanix.Rings.Tutorial.Actions
{
	[ActionCategory("Zaltanix/Tutorial")]
	[Tooltip("Hides the dialog menu")]
	public class IntroDialogSetText : FsmStateAction
	{
		[Tooltip ("Dialog localization tab")]
		public FsmString textKey;

		public override void OnEnter ()
		{
			LanguageSheetType sheet = EnumBaseType.Parse<LanguageSheetType> ("TUTORIAL");

			TutorialController tutorialController = Owner.GetComponent<TutorialController> ();

			IntroPopup popup = MenuProvider.GetMenu<IntroPopup> (TYPE_MENU.IntroPopup);

			// Writes through tutorialController.tutorialMenu, so ShowIntroDialog must have run
			// earlier in the FSM; this action never calls Finish, so the state moves on only
			// through other actions or events.
			tutorialController.tutorialMenu.SetText (LanguageWrapper.Get (textKey.Value, sheet));
		}
	}
}
