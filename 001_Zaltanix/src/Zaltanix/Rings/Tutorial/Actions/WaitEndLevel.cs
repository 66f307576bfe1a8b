/*
 * PlayMaker tutorial action that waits for an EndLevel bus event whose Level equals the FSM int
 * level, then sends "OnEndLevel" to its FSM and unsubscribes.
 */
using System;
using HutongGames.PlayMaker;
using Zaltanix.Controllers.Tutorial;
using Zaltanix.Rings.UI;
using zaltanix.taskmanager;
using UnityEngine;
using Zaltanix.Rings.Gameplay;

namespace Zaltanix.Rings.Tutorial.Actions
{
	[ActionCategory("Zaltanix/Tutorial")]
	[Tooltip("Hides the dialog menu")]
	public class WaitEndLevel : FsmStateAction
	{
		private TutorialController tutorialController;

		public FsmInt level;

		public override void OnEnter ()
		{
			tutorialController = Owner.GetComponent<TutorialController> ();
			tutorialController.bus.Subscribe<EndLevel> (OnLoadScene);
		}

		private void OnLoadScene (Zaltanix.Messaging.IMessageBusEvent data)
		{
			// Events for other levels are ignored and keep the subscription; Finish is not called.
			// TaskInitTutorial sends EndLevel(5) itself when it enables the tutorial at chapter
			// progress 5.
			if (((EndLevel)data).Level == level.Value) {
				Fsm.Event ("OnEndLevel");
				tutorialController.bus.UnSubscribe<EndLevel> (OnLoadScene);
			}
		}
	}
}
