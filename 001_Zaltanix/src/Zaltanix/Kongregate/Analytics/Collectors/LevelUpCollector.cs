/*
 * Builds a level-up event that holds only the new level, which must be passed first as a boxed
 * int.
 */
using Zaltanix.Kongregate.Analytics.Fields;
using System.Collections.Generic;

namespace Zaltanix.Kongregate.Analytics.Collectors
{
    class LevelUpCollector : PropCollector
    {
        public LevelUpCollector()
        {
        }

        public override Dictionary<string, object> Collect(params object[] list)
        {
            this.props = new PlayerLevelUp().GetProps();
            SetProp(PlayerLevelUpFields.new_level, (int)list[0]);
            return this.props;
        }
    }
}
