/*
 * PlayMaker tutorial action that waits for a StartTurnEvent on the tutorial controller's bus and
 * sends "OnStartTurn" when the turn belongs to the configured character.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using Zaltanix.Controllers.Tutorial;
using Zaltanix.Messaging;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Rings.UI;

namespace Zaltanix.Rings.Tutorial.Actions
{
	[ActionCategory("Zaltanix/Tutorial")]
	[Tooltip("Hides the dialog menu")]
	public class WaitStartTurn : FsmStateAction
	{
		public string CharacterName = "NONE";

		private TutorialController tutorialController;

		#region implemented abstract members of FsmStateAction
		public override void OnEnter ()
		{
			tutorialController = Owner.GetComponent<TutorialController> ();
			tutorialController.bus.Subscribe<StartTurnEvent> (OnButtonClick);
		}
		#endregion

		private void OnButtonClick (Zaltanix.Messaging.IMessageBusEvent data)
		{
			StartTurnEvent evt = (StartTurnEvent)data;
			// "NONE" accepts any turn; otherwise it is a case-insensitive substring test, so
			// "Mage" matches owner "FireMAGE_01". Turns that don't match keep the subscription,
			// and after a match the handler unsubscribes without calling Finish.
			if(CharacterName == "NONE" || evt.owner.name.ToLower().Contains(CharacterName.ToLower()))
			{
				Fsm.Event("OnStartTurn");
				tutorialController.bus.UnSubscribe<StartTurnEvent>(OnButtonClick);

			}
		}
	}


}
