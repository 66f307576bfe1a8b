/*
 * Base for event collectors: each Collect fills the props dictionary, and SetProp writes values
 * keyed by enum member name, overwriting template entries or adding keys the template lacks.
 */
using System;
using System.Collections.Generic;
namespace Zaltanix.Kongregate.Analytics.Collectors
{
    public abstract class PropCollector
    {
        protected Dictionary<string, object> props = new Dictionary<string, object>();

        protected void SetProp(Enum field, object value)
        {
            var strkey = field.ToString();
            if (props.TryGetValue(strkey, out var outvalue))
            {
                props[strkey] = value;
            }
            else
            {
                props.Add(strkey, value);
            }
        }

        public abstract Dictionary<string, object> Collect(params object[] list);
    }
}
