/*
 * PlayMaker tutorial action that waits for a ClickOnBuildingEvent whose BuildingName exactly
 * equals buildingName, then sends "OnClickBuilding", unsubscribes from the bus and finishes.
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
	public class WaitClickOnBuildingBattle : FsmStateAction
	{
		private TutorialController tutorialController;

		public string buildingName;

		public override void OnEnter ()
		{
			tutorialController = Owner.GetComponent<TutorialController> ();
			tutorialController.bus.Subscribe<ClickOnBuildingEvent> (OnClickOnBuilding); 
		}

		private void OnClickOnBuilding (Zaltanix.Messaging.IMessageBusEvent data)
		{
			// Clicks on other buildings are ignored and keep the subscription. buildingName is a
			// plain string, so it is set in the action's inspector and not bound to an FSM
			// variable.
			if (((ClickOnBuildingEvent)data).BuildingName == buildingName) {
				Fsm.Event ("OnClickBuilding");
				tutorialController.bus.UnSubscribe<ClickOnBuildingEvent> (OnClickOnBuilding);			
				Finish ();
			}
		}
	}
}
