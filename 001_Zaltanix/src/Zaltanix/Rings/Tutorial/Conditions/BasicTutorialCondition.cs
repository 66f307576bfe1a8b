/*
 * Decides whether the tutorial may start from the player's "Tutorial" progress entry: with no
 * entry it is allowed, and it is refused only when the entry's current level equals
 * MAX_TUTORIAL_STEPS.
 */
using Zenject;
using Zaltanix.Controllers.Tutorial;
using zaltanix.corebase;
using Zaltanix.Core.Game.Base.Model.Progress;

namespace Zaltanix.Rings.Tutorial.Conditions
{
    public class BasicTutorialCondition : UnityEngine.MonoBehaviour,  ITutorialCondition
    {
        [Zenject.Inject]
        private IGameDynamicModel gameDynamicModel;

        [UnityEngine.SerializeField]
        private int MAX_TUTORIAL_STEPS = 10;

        public bool CanEnableTutorial()
        {
            var progress = gameDynamicModel.GetProgressByTemplateId("Tutorial");
            if (progress == null) return true;
            // Only exact equality blocks; a level past the maximum, such as 11 with the default
            // 10, still returns true.
            if (progress.currentLevel == MAX_TUTORIAL_STEPS) return false;
            return true;
            
        }
    }
}
