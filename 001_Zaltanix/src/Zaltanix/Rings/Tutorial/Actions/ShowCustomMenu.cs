/*
 * PlayMaker tutorial action that looks up a menu by the name in menuName and opens it through the
 * tutorial controller's mainMenu.GoNextMenu before finishing; HideCustoMenu steps back from it.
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
	public class ShowCustomMenu : FsmStateAction
	{
		public FsmString menuName;

		public override void OnEnter ()
		{
			BaseMenuUI menu = MenuProvider.GetMenu<BaseMenuUI> (menuName.Value);
			TutorialController tutorialController = Owner.GetComponent<TutorialController> ();
			tutorialController.mainMenu.GoNextMenu(menu, false, true);
			Finish ();
		}
	}
}
