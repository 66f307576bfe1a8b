/*
 * PlayMaker tutorial action that copies its FSM bool into the static Button3D.disabledByTutorial
 * flag on state entry, so the value stays in effect after the action finishes.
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
	public class Block3DButtons : FsmStateAction
	{
		public FsmBool block;

		public override void OnEnter ()
		{
			Button3D.disabledByTutorial = block.Value;
			Finish ();
		}
	}
}
