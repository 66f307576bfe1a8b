/*
 * PlayMaker tutorial action that finds a scene object by buttonName, invokes its UI Button's
 * onClick listeners as if it had been clicked, and finishes; the object must exist and carry a
 * Button.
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
	public class PressButton : FsmStateAction
	{
		#region implemented abstract members of FsmStateAction
		public string buttonName;

		public override void OnEnter ()
		{
			Button b = GameObject.Find (buttonName).GetComponent<Button> ();
			b.onClick.Invoke ();
			Finish ();
		}

		#endregion
	
	}
}
