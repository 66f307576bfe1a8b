/*
 * Builds tutorial step-end properties from four arguments read through ToString, so argument types
 * are loose, but a null element throws NullReferenceException.
 */
using System.Collections.Generic;
using Zaltanix.Kongregate.Analitics;
namespace Zaltanix.Kongregate.Analytics.Collectors
{
    /// <summary>
    ///     Class that collect properties for <see cref="Analitics.TutorialStepEnds" /> event
    /// </summary>
    public class TutorialStepEndsCollector : PropCollector
    {
        public TutorialStepEndsCollector()
        {
        }

        public override Dictionary<string, object> Collect(params object[] list)
        {
            var tutorialType = list[0].ToString();
            var description = list[1].ToString();
            var step = 0;
            // A failed parse leaves step at 0; "3" gives 3, while "third" gives 0.
            int.TryParse(list[2].ToString(), out step);
            var isFinal = false;
            // bool.TryParse ignores case, so True and true both give true, and any other text
            // gives false.
            bool.TryParse(list[3].ToString(), out isFinal);
            var fields = new TutorialStepEnds();
            props = fields.GetProps();
            SetProp(TutorialStepEndsFields.tutorial_type, tutorialType);
            SetProp(TutorialStepEndsFields.description, description);
            SetProp(TutorialStepEndsFields.step_number, step);
            SetProp(TutorialStepEndsFields.is_final, isFinal);
            return props;
        }
    }
}
