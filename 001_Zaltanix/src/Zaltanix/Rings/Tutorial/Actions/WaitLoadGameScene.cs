/*
 * PlayMaker tutorial action that waits for a LoadBattleSceneComplete event on the tutorial
 * controller's bus, then sends "OnLoadSceneDone" to its FSM and removes its handler.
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
	public class WaitLoadGameScene : FsmStateAction
	{
		private TutorialController tutorialController;

		public override void OnEnter ()
		{
			tutorialController = Owner.GetComponent<TutorialController> ();
			tutorialController.bus.Subscribe<LoadBattleSceneComplete> (OnLoadScene);
		}

		/// <summary>
		/// Any completed battle scene load counts. The handler unsubscribes after sending the event
		/// and does not call Finish.
		/// </summary>
		private void OnLoadScene (Zaltanix.Messaging.IMessageBusEvent data)
		{
			Fsm.Event ("OnLoadSceneDone");
			tutorialController.bus.UnSubscribe<LoadBattleSceneComplete> (OnLoadScene);			
		}
	}
}
