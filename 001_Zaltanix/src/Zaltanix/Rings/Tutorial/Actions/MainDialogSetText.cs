/*
 * PlayMaker tutorial action that animates new text into the dialog popup held by the tutorial
 * controller; the text is localized from textKey on the TUTORIAL sheet.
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
	public class MainDialogSetText : FsmStateAction
	{
		[Tooltip ("Dialog localization tab")]
		public FsmString textKey;

		public override void OnEnter ()
		{
			LanguageSheetType sheet = EnumBaseType.Parse<LanguageSheetType> ("TUTORIAL");

			TutorialController tutorialController = Owner.GetComponent<TutorialController> ();

			// The cast assumes currentPopup holds the TutorialPopupController that ShowDialog
			// stores. Unlike the hide actions, this one makes no Finish call.
			TutorialPopupController popup = (TutorialPopupController) tutorialController.currentPopup;

			popup.DoAnimateText (LanguageWrapper.Get (textKey.Value, sheet));
		}
	}
}
