/*
 * PlayMaker tutorial action that listens on the tutorial controller's message bus for character
 * selections and sends "GoBack" to its FSM when fewer characters are selected than CharacterNames
 * lists.
 */
using HutongGames.PlayMaker;
using Zaltanix.Controllers.Tutorial;
using Zaltanix.Rings.UI;
using Zaltanix.Rings.UI.Tutorial;
using Zaltanix.Lang;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Zaltanix.Rings.Tutorial.Actions
{
	[ActionCategory("Zaltanix/Tutorial")]
	[Tooltip("Hides the dialog menu")]
	public class HandleCharacterSelection : FsmStateAction
	{
		public List<string> CharacterNames;

		private TutorialController tutorialController;

		#region implemented abstract members of FsmStateAction
		public override void OnEnter ()
		{
			tutorialController = Owner.GetComponent<TutorialController> ();
			tutorialController.bus.Subscribe<SelectedCharacterEvent> (OnCharacterPortraitClick);
		}
		#endregion

		private void OnCharacterPortraitClick (Zaltanix.Messaging.IMessageBusEvent data)
		{
			SelectedCharacterEvent evt = (SelectedCharacterEvent)data;
			List<string> templateIds = evt.templateIds;
			// Only the counts are compared, not the names: three configured names and two selected
			// ids send GoBack. The handler is never removed and Finish is never called.
			if (templateIds.Count < CharacterNames.Count)
				Fsm.Event ("GoBack");
		}
	}
}
