/*
 * Property template for task completion events: GetProps builds a new dictionary on each call,
 * keyed by the ToString names of six TaskCompletesFields members, from task id to resources
 * change.
 */
using Zaltanix.Kongregate.Analitics;
using System.Collections.Generic;

namespace Zaltanix.Kongregate.Analytics.Fields
{
    class TaskCompletes : PropsHolder
    {
        public TaskCompletes() : base()
        {
        }

        public Dictionary<string, object> GetProps()
        {
            var props = new Dictionary<string, object>();
            // Every value starts as the boolean false, including the id and currency fields.
            props.Add(TaskCompletesFields.task_id.ToString(), false);
            props.Add(TaskCompletesFields.task_type.ToString(), false);
            props.Add(TaskCompletesFields.task_description.ToString(), false);
            props.Add(TaskCompletesFields.hard_currency_change.ToString(), false);
            props.Add(TaskCompletesFields.soft_currency_change.ToString(), false);
            props.Add(TaskCompletesFields.resources_change.ToString(), false);
            return props;
        }
    }
}
