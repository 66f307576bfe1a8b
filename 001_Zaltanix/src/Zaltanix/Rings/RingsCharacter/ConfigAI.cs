/*
 * Serializable records that configure AI checks: a stat with a comparison operator, the same with
 * an added percent threshold, and a buff condition over a chosen list of effect types.
 */
using System.Collections.Generic;

namespace Zaltanix.Rings.RingsCharacter
    {
    [System.Serializable]
        public class StatOperator
        {
            public TYPE_OPERATOR oper;
            public STAT_TYPE stat;
        }

        [System.Serializable]
        public class StatOperatorValue
        {
            public TYPE_OPERATOR oper;
            public STAT_TYPE stat;
            public int percent;
        }

        [System.Serializable]
        public class BuffValue
        {
            public TYPE_CONDITIONAL oper;
            public TYPE_BUFF_SELECTION selectionBuffs;
            public List<Zaltanix.Rings.Gameplay.Buff.EffectType> buffs;
        }
    }
