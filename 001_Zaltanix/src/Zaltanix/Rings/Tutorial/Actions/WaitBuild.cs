/*
 * PlayMaker tutorial action that waits on the bus for a FinishCronstruction event and sends
 * "OnBuildDone" when the event's buildingName equals the FSM string buildingName.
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
	public class WaitBuild : FsmStateAction
	{
		private TutorialController tutorialController;

		public FsmString buildingName;

		public override void OnEnter ()
		{
			tutorialController = Owner.GetComponent<TutorialController> ();
			tutorialController.bus.Subscribe<FinishCronstruction> (OnInvocation);
		}

		private void OnInvocation (Zaltanix.Messaging.IMessageBusEvent data)
		{
			FinishCronstruction evt = (FinishCronstruction)data;
			// Exact, case-sensitive match. When another building finishes, the handler stays
			// subscribed; it unsubscribes only after a match, and Finish is not called.
			if(buildingName.Value == evt.buildingName)
			{
				Fsm.Event ("OnBuildDone");
				tutorialController.bus.UnSubscribe<FinishCronstruction> (OnInvocation);			
			}
		}
	}
}
