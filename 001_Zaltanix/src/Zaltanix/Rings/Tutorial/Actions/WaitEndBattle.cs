/*
 * PlayMaker tutorial action that subscribes to EndBattleEvent on the tutorial controller's bus
 * and, on the first such event, sends "OnEndBattle", unsubscribes and finishes.
 */
using System;
using HutongGames.PlayMaker;
using Zaltanix.Controllers.Tutorial;
using Zaltanix.Rings.UI;
using zaltanix.taskmanager;
using UnityEngine;

namespace Zaltanix.Rings.Tutorial.Actions
{
	[ActionCategory("Zaltanix/Tutorial")]
	[Tooltip("Hides the dialog menu")]
	public class WaitEndBattle : FsmStateAction
	{
		private TutorialController tutorialController;

		public override void OnEnter ()
		{
			tutorialController = Owner.GetComponent<TutorialController> ();
			tutorialController.bus.Subscribe<EndBattleEvent> (OnEndBattle);
		}

		/// <summary>
		/// The event data is not inspected, so any battle end triggers the transition.
		/// </summary>
		private void OnEndBattle (Zaltanix.Messaging.IMessageBusEvent data)
		{
			Fsm.Event ("OnEndBattle");
			tutorialController.bus.UnSubscribe<EndBattleEvent> (OnEndBattle);			
			Finish ();
		}
	}
}
