/*
 * PlayMaker tutorial action that resumes its step only while progress is at or below
 * maxProgressLevel and not completed, and characterWarehouse finds no entry for the character id.
 * A TutorialController must be on the FSM owner.
 */
using Zaltanix.Controllers.Tutorial;
using HutongGames.PlayMaker;

namespace Zaltanix.Rings.Tutorial.Actions
{

    [ActionCategory("Zaltanix/Tutorial/Resume")]
    public class ResumeIfCharacterAndStep : ResumableTutorialStep {
        public FsmInt maxProgressLevel;
        public string character = "GOLEM_W";

        public override bool ShouldResume()
        {
            TutorialController tutorialController = Owner.GetComponent<TutorialController>();
            int progress = tutorialController.GetProgress();

            if (progress > maxProgressLevel.Value|| progress == TutorialController.COMPLETED_PROGRESS_LEVEL || tutorialController.characterWarehouse.Find(character) != null)
            {
                return false;
            }

            return true;
        }
    }
}
