/*
 * PlayMaker tutorial action that waits on the tutorial controller's bus for an OnChangeNick event;
 * the first one sends "OnChangeNick" to the FSM, unsubscribes and finishes.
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
	public class WaitChangeNick : FsmStateAction
	{
		private TutorialController tutorialController;

		public override void OnEnter ()
		{
			tutorialController = Owner.GetComponent<TutorialController> ();
			tutorialController.bus.Subscribe<OnChangeNick> (OnchangeNick);
		}

		private void OnchangeNick (Zaltanix.Messaging.IMessageBusEvent data)
		{
			// No filtering is done: any nickname change counts. The event is sent before the
			// handler unsubscribes and finishes.
			Fsm.Event ("OnChangeNick");
			tutorialController.bus.UnSubscribe<OnChangeNick> (OnchangeNick);			
			Finish ();
		}
	}
}
