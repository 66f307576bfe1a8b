/*
 * PlayMaker tutorial action that polls the tutorial controller's arena system every 0.1 seconds in
 * a coroutine and sends "OnSetArena" once the status reaches SET_DEFENSE_OK.
 */
using HutongGames.PlayMaker;
using Zaltanix.Controllers.Tutorial;
using Zaltanix.Rings.UI;
using zaltanix.taskmanager;
using UnityEngine;
using System.Collections;
using Zaltanix.Rings.Calls.Arena;

namespace Zaltanix.Rings.Tutorial.Actions
{
	[ActionCategory("Zaltanix/Tutorial")]	
	[Tooltip("Hides the dialog menu")]
	public class WaitArenaRdy : FsmStateAction
	{
		private TutorialController tutorialController;
		public override void OnEnter ()
		{
			tutorialController = Owner.GetComponent<TutorialController> ();
			tutorialController.StartCoroutine (WaitArena ());
		}

		private IEnumerator WaitArena()
		{
			// The coroutine runs on the controller. If the status is already SET_DEFENSE_OK, the
			// event is sent on the first step with no wait. Finish is never called.
			while (tutorialController.arenaSystem.Status != ArenaSystem.ArenaSystemStatus.SET_DEFENSE_OK)
				yield return new WaitForSeconds (0.1f);
			Fsm.Event ("OnSetArena");
		}
	}
}
