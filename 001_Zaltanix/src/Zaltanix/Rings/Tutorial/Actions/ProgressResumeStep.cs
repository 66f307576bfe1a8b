/*
 * PlayMaker tutorial action that lets its step resume only while the saved progress is at or below
 * maxProgressLevel and not equal to the completed marker. It reads the TutorialController from the
 * FSM owner GameObject.
 */
using Zaltanix.Controllers.Tutorial;
using HutongGames.PlayMaker;

namespace Zaltanix.Rings.Tutorial.Actions
{
    
    [ActionCategory("Zaltanix/Tutorial/Resume")]
    public class ProgressResumeStep : ResumableTutorialStep {
        public FsmInt maxProgressLevel;

        public override bool ShouldResume()
        {
            TutorialController tutorialController = Owner.GetComponent<TutorialController>();
            int progress = tutorialController.GetProgress();

            if (progress > maxProgressLevel.Value || progress == TutorialController.COMPLETED_PROGRESS_LEVEL)
            {
                return false;
            }

            return true;
        }
    }
}
