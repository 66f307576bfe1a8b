/*
 * PlayMaker tutorial action that subscribes to InvokationEvent on the tutorial controller's bus
 * and, on the first such event, sends "OnInvocationDone" to its FSM and unsubscribes.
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
	public class WaitInvocation : FsmStateAction
	{
		private TutorialController tutorialController;
		public override void OnEnter ()
		{
			tutorialController = Owner.GetComponent<TutorialController> ();
			tutorialController.bus.Subscribe<InvokationEvent> (OnInvocation);
		}

		/// <summary>
		/// The event contents are ignored and Finish is never called, so the FSM moves on only
		/// through the event it sends.
		/// </summary>
		private void OnInvocation (Zaltanix.Messaging.IMessageBusEvent data)
		{
			Fsm.Event ("OnInvocationDone");
			tutorialController.bus.UnSubscribe<InvokationEvent> (OnInvocation);
		}
	}
}
