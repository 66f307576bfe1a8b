/*
 * Fills the task-complete template from five positional arguments: task id, type and description
 * as strings, then hard and soft currency changes as boxed ints.
 */
using System.Collections.Generic;
using Zaltanix.Kongregate.Analitics;


namespace Zaltanix.Kongregate.Analytics.Collectors
{
    internal class TaskCompleteCollector : PropCollector
    {
        public TaskCompleteCollector()
        {

        }

        public override Dictionary<string, object> Collect(params object[] list)
        {
            props = new Fields.TaskCompletes().GetProps();
            SetProp(Fields.TaskCompletesFields.task_id, (string)list[0]);
            SetProp(Fields.TaskCompletesFields.task_type, (string)list[1]);
            SetProp(Fields.TaskCompletesFields.task_description, (string)list[2]);
            // The int casts unbox, so passing a long or null for either currency change throws.
            SetProp(Fields.TaskCompletesFields.hard_currency_change, (int)list[3]);
            SetProp(Fields.TaskCompletesFields.soft_currency_change, (int)list[4]);
            return props;
        }

    }
}
