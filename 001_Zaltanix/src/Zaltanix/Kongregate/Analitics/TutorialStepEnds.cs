/*
 * Property template for tutorial step ends: GetProps returns a new dictionary keyed by the
 * tutorial type, description, step number and final-step field names, all mapped to null. The keys
 * are the enum members' ToString names.
 */
using Zaltanix.Kongregate.Analytics.Fields;
using System.Collections.Generic;

namespace Zaltanix.Kongregate.Analitics
{
    class TutorialStepEnds : PropsHolder
    {
        public TutorialStepEnds() : base()
        {
        }

        public Dictionary<string, object> GetProps()
        {
            var props = new Dictionary<string, object>();
            props.Add(TutorialStepEndsFields.tutorial_type.ToString(), null);
            props.Add(TutorialStepEndsFields.description.ToString(), null);
            props.Add(TutorialStepEndsFields.step_number.ToString(), null);
            props.Add(TutorialStepEndsFields.is_final.ToString(), null);
            return props;
        }
    }
}
