/*
 * PlayMaker tutorial action that brings up the game menu: it fetches the menu from MenuProvider,
 * initializes and shows it, runs its menu-change check and registers it as current before
 * finishing.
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
	public class EnableMainMenu : FsmStateAction
	{
		public override void OnEnter ()
		{
			GameMenuUI gameMenu = MenuProvider.GetMenu<GameMenuUI> (TYPE_MENU.GameMenuUI);
			gameMenu.Initialize ();
			gameMenu.uiElement.Show (true);
			gameMenu.CheckChangeMenu ();
			MenuProvider.SetCurrentMenu (gameMenu);
			Finish ();
		}
	}
}
