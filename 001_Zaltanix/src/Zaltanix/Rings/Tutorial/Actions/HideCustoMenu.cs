/*
 * PlayMaker tutorial action that returns to the previous menu through MenuProvider.GoBackMenu on
 * state entry, then finishes; ShowCustomMenu is the action that pushes a menu by name.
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
	public class HideCustoMenu : FsmStateAction
	{
		public FsmString dialogName;

		public override void OnEnter ()
		{
			BaseMenuUI menu = MenuProvider.GetMenu<BaseMenuUI> (dialogName.Value);
			MenuProvider.GoBackMenu ();
			Finish ();
		}
	}
}
