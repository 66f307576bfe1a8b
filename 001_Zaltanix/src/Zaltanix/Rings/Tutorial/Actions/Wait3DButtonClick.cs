/*
 * PlayMaker tutorial action that waits on the tutorial controller's bus for a 3D button click,
 * then sends "OnButon3DClick" to its FSM.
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
	public class Wait3DButtonClick : FsmStateAction
	{
		private TutorialController tutorialController;

		/// <summary>
		/// "NONE" accepts any button. Otherwise the clicked object's name must contain this text,
		/// case-sensitively: "Shop" matches "ShopButton" but not "shopbutton".
		/// </summary>
		public string Prefix = "NONE";

		#region implemented abstract members of FsmStateAction
		public override void OnEnter ()
		{
			tutorialController = Owner.GetComponent<TutorialController> ();
			tutorialController.bus.Subscribe<Button3DClickEvent> (OnButtonClick);
		}
		#endregion

		void OnButtonClick(Zaltanix.Messaging.IMessageBusEvent data)
		{
			Button3DClickEvent evt = (Button3DClickEvent)data;
			if (Prefix == "NONE" || evt.owner.name.Contains (Prefix)) {
				Fsm.Event ("OnButon3DClick");
				// The handler unsubscribes only after a match, so clicks that don't match keep it
				// listening; Finish is never called.
				tutorialController.bus.UnSubscribe<Button3DClickEvent> (OnButtonClick);			
			}
		}
	}
}
