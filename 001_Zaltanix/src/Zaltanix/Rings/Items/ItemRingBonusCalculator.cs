/*
 * Turns the set of equipped rings into a lookup key and returns the matching set bonus as a stat
 * modifier. When no bonus is defined for that combination, it returns the null modifier.
 */
using Zaltanix.Lang;
using Zaltanix.RPG.Stats;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.RPG;
using System.Collections.Generic;
using System.Text;

namespace Zaltanix.Rings.Items
{
    public class ItemRingBonusCalculator
    {
        private StatModifierFactory factory = new StatModifierFactory();
        private RingsGameStaticModel gameStaticModel;

        public ItemRingBonusCalculator(RingsGameStaticModel gameStaticModel)
        {
            this.gameStaticModel = gameStaticModel;
        }

        public StatModifier CalculateBonus(List<ItemRing> equipedRings)
        {


            // Sorts the caller's list in place, so the key does not depend on equip order.
            // Example: positions 3, 1, 2 become the key "123".
            equipedRings.Sort(delegate (ItemRing x, ItemRing y) {
                return x.Position.CompareTo(y.Position);
            });

            StringBuilder sb = new StringBuilder();

            foreach (ItemRing ring in equipedRings)
            {
                sb.Append(ring.Position);
            }

            RingBonusModel ringBonusModel = gameStaticModel.GetRingBonusModel(sb.ToString());

            // The combination has no bonus entry, so callers get StatModifier.NullModifier, not
            // null.
            if (ringBonusModel == null)
                return StatModifier.NullModifier;

            StatType stat = EnumBaseType.Parse<StatType, RingsStatType>(ringBonusModel.stat_modified);
            StatModifier mod = factory.Parse(ringBonusModel.bonus, stat, false, true, Zaltanix.RPG.Stats.EStatValueType.FLAT);

            return mod;
        }

    }
}
