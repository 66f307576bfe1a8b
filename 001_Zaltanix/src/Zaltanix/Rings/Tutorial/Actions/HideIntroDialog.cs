/*
 * PlayMaker tutorial action that hides the intro popup kept in the tutorial controller's
 * tutorialMenu field, which ShowIntroDialog assigns; that field must be set first because it is
 * used without a null check.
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
	public class HideIntroDialog : FsmStateAction
	{
		#region implemented abstract members of FsmStateAction

		public override void OnEnter ()
		{
			TutorialController tutorialController = Owner.GetComponent<TutorialController> ();
		
			tutorialController.tutorialMenu.uiElement.Hide (true);

			Finish ();
		}

		#endregion
	}
}
