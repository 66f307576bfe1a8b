/*
 * Exposes a ring item through the IItemRing interface and adds ring-specific views: rarity, slot
 * position, improvement costs and its stat modifiers. The interface members only forward to the
 * base item's properties. CreateAndSetModifiers builds the modifier list from parallel arrays of
 * stat names and values. The first built modifier counts as the main one and the rest as
 * secondary.
 */
using zaltanix.corebase;
using Zaltanix.RPG;
using Zaltanix.RPG.Stats;
using Zaltanix.Rings.RPG;
using System.Collections.Generic;

namespace Zaltanix.Rings.Items
{
    public class ItemRing : RingsItem, IItemRing
    {

        #region IItemRing implementation
        int IItemRing.Level
        {
            get
            {
                return Level;
            }
        }

        ItemDynamicModel IItemRing.Data
        {
            get
            {
                return Data;
            }
        }

        string IItemRing.Id
        {
            get
            {
                return Id;
            }

            set
            {
                Id = value;
            }
        }

        string IItemRing.TemplateId
        {
            get
            {
                return TemplateId;
            }
        }

        int IItemRing.Quantity
        {
            get
            {
                return Quantity;
            }
        }

        ItemType IItemRing.Type
        {
            get
            {
                return Type;
            }
        }

        bool IItemRing.IsStackable
        {
            get
            {
                return IsStackable;
            }
        }

        int IItemRing.StackSize
        {
            get
            {
                return StackSize;
            }
        }

        ItemCategory[] IItemRing.Categories
        {
            get
            {
                return Categories;
            }
        }

        string IItemRing.DescriptionKey
        {
            get
            {
                return DescriptionKey;
            }
        }

        string[] IItemRing.StatsModified
        {
            get
            {
                return StatsModified;
            }
        }

        string[] IItemRing.StatsModifiedValues
        {
            get
            {
                return StatsModifiedValues;
            }
        }

        IEnumerable<StatModifier> IItemRing.Modifiers
        {
            get
            {
                return Modifiers;
            }
        }
        #endregion

        public int Rarity
        {
            get
            {
                return Template.rarity;
            }
        }

        public StatModifier mainModifier
        {
            get
            {

                // Assumes at least one modifier was built. A ring whose stat entries are all empty
                // or NONE has none, and this index fails.
                return modifiers[0];
            }
        }

        public List<StatModifier> secondaryModifiers
        {
            get
            {
                // Returns a new list each call with every modifier after the first. Example: three
                // modifiers give two secondaries, and editing the result does not change the ring.
                StatModifier[] modifiersAsArray = modifiers.ToArray();
                List<StatModifier> secondaryMods = new List<StatModifier>();
                for (int i = 1; i < modifiersAsArray.Length; i++)
                {
                    secondaryMods.Add(modifiersAsArray[i]);
                }
                return secondaryMods;
            }
        }

        public int Position
        {
            get
            {
                return Data.position;
            }
        }

        /// <summary>
        /// Hides the base Template with a typed view. The cast requires the ring's template to be
        /// an ItemRingStaticModel.
        /// </summary>
        public new ItemRingStaticModel Template
        {
            get
            {
                return (ItemRingStaticModel)base.Template;
            }
        }

        public List<int> ImprovingCosts
        {
            get
            {
                // InprovingCosts already returns a clone, and this wraps it in a new list, so
                // callers can change the result freely.
                return new List<int>(Template.InprovingCosts);
            }
        }

        public int GetCurrenImprovingCostValue()
        {
            // The current level indexes the cost table directly. Example: level 2 reads the third
            // entry, so Level must stay below the table's length.
            return Template.InprovingCosts[Level];
        }

        protected override void CreateAndSetModifiers()
        {
            StatModifierFactory modifierFactory = new StatModifierFactory();
            modifiers = new List<StatModifier>();

            // StatsModified and StatsModifiedValues are parallel arrays: entry i names a stat and
            // entry i in the other holds its value, so the values array must be at least as long.
            int statsModifiedCount = StatsModified.Length;

            string[] statsModifed = StatsModified;

            string[] statsModifedValues = StatsModifiedValues;

            for (int i = 0; i < statsModifiedCount; i++)
            {
                // Empty names and names that parse to NONE are skipped, so modifier order follows
                // the arrays minus those gaps. The first valid entry becomes mainModifier.
                if (string.IsNullOrEmpty(statsModifed[i])) continue;
                StatType parsedStat = Zaltanix.Lang.EnumBaseType.Parse<StatType, RingsStatType>(statsModifed[i]);
                if (parsedStat != StatType.NONE)
                {
                    StatModifier mod = modifierFactory.Parse(statsModifedValues[i], parsedStat, false, false, Zaltanix.RPG.Stats.EStatValueType.FLAT);
                    modifiers.Add(mod);
                }
            }
        }
    }
}
