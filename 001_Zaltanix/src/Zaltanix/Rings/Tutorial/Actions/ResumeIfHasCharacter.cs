/*
 * PlayMaker tutorial action that resumes its step only when progress equals maxProgressLevel
 * exactly and the character id is found in the TutorialController's characterWarehouse. Any other
 * progress value gives false, whatever the character.
 */
using Zaltanix.Controllers.Tutorial;
using HutongGames.PlayMaker;

namespace Zaltanix.Rings.Tutorial.Actions
{
    
    [ActionCategory("Zaltanix/Tutorial/Resume")]
    public class ResumeIfHasCharacter : ResumableTutorialStep {
        public FsmInt maxProgressLevel;
        public string character = "GOLEM_W";

        public override bool ShouldResume()
        {
            TutorialController tutorialController = Owner.GetComponent<TutorialController>();
            int progress = tutorialController.GetProgress();

            if (progress == maxProgressLevel.Value && tutorialController.characterWarehouse.Find(this.character) != null)
            {
                return true;
            }

            return false;
        }
    }
}
