/*
 * Holds one character's battle state: combat stats taken from a RingsCharacterModel at a given
 * level, status stats that start at 0, and the character's skills. Every stat is placed in a
 * StatsCollection, which serves the lookups by type and receives the stat modifiers added or
 * removed here. Identity data such as the id, static id, element, class and view name is copied
 * once in the constructor.
 */
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Rings.Gameplay.Skill;
using Zaltanix.RPG.Stats;
using zaltanix.corebase;
using System.Collections.Generic;
using Zaltanix.Rings.Inventories;
using Zaltanix.Rings;
using Zaltanix.Rings.RPG;
using Zaltanix.Rings.RPG.Skills;


namespace Zaltanix.Rings.RingsCharacter
{
    public class RingsBattleCharacterModel
    {
        /// <summary>
        /// The first eight stats take their values from the character model. The rest are status
        /// values that start at 0.
        /// </summary>
        IStat HP;
        IStat ATK;
        IStat DEF;
        IStat INTE;
        IStat AGI;
        IStat MAG_DEF;
        IStat CRIT;
        IStat CRIT_DMG;
        IStat BARRIER_HP;
        IStat INVULNERABLE;
        IStat CONFUSSION;
        IStat SLEEP;
        IStat DEFERRED_DAMAGE;
        IStat PROGRESS;
        IStat STUNNED;
        IStat PROVOKE;
        IStat SHIELD;
        IStat INMUNITY_TO_DEBUFF;

        public string Id { get; set; }
        public string StaticId { get; private set; }
        public int Level { get; private set; }
        /// <summary>
        /// Level is zero-based for display, so level 0 shows as "1".
        /// </summary>
        public string LevelUI { get { return (Level + 1).ToString(); } }
        public ELEMENT_TYPE ElementType { get; private set; }
        public CLASS_TYPE ClassType { get; private set; }

        public bool isBoss { get; private set; }

        internal string View { get; private set; }

        StatsCollection statsCollection;
        internal SkillCollection skillsCollection;

        public List<RingsSkillModel> SkillsList { get { return skillsCollection.Skills; } }

        public List<Item> eqippedItems { get; private set; }

        public RingsBattleCharacterModel(RingsCharacterModel characterModel, List<RingsSkillModel> skills, bool isBoss, int level)
        {
            // The requested level is written onto the passed character model before any stat is
            // read, so the caller's model is changed too.
            characterModel.Level = level;
            eqippedItems = characterModel.equipedItems;

            this.isBoss = isBoss;
            // Only HP is wrapped in the max and min locker decorators, with the outer one built
            // with 0. The other stats are plain Stat instances.
            HP = new MinStatLockerDecorator(
                new MaxStatLockerDecorator(
                    new Stat(StatType.HP, characterModel.GetStatValue(StatType.HP))
                ), 0
            );

            ATK = new Stat(RingsStatType.ATK, characterModel.GetStatValue(RingsStatType.ATK));
            DEF = new Stat(RingsStatType.DEF, characterModel.GetStatValue(RingsStatType.DEF));
            INTE = new Stat(RingsStatType.INTE, characterModel.GetStatValue(RingsStatType.INTE));
            AGI = new Stat(RingsStatType.AGI, characterModel.GetStatValue(RingsStatType.AGI));
            MAG_DEF = new Stat(RingsStatType.MAG_DEF, characterModel.GetStatValue(RingsStatType.MAG_DEF));
            CRIT = new Stat(RingsStatType.CRIT, characterModel.GetStatValue(RingsStatType.CRIT));
            CRIT_DMG = new Stat(RingsStatType.CRIT_DMG, characterModel.GetStatValue(RingsStatType.CRIT_DMG));
            BARRIER_HP = new Stat(RingsStatType.BARRIER_HP, 0);
            INVULNERABLE = new Stat(RingsStatType.INVULNERABLE, 0);
            CONFUSSION = new Stat(RingsStatType.CONFUSSION, 0);
            SLEEP = new Stat(RingsStatType.SLEEP, 0);
            DEFERRED_DAMAGE = new Stat(RingsStatType.DEFERRED_DAMAGE, 0);
            SHIELD = new Stat(RingsStatType.SHIELD, 0);
            STUNNED = new Stat(RingsStatType.STUNNED, 0);
            // These two stats are created with RingsStatType.PROVOKED and INMUNE_TO_DEBUFF, so
            // lookups must use those types rather than the field names.
            PROVOKE = new Stat(RingsStatType.PROVOKED, 0);
            INMUNITY_TO_DEBUFF = new Stat(RingsStatType.INMUNE_TO_DEBUFF, 0);
            

            Id = characterModel.Id;
            Level = characterModel.Level;
            ElementType = characterModel.ElementType;
            ClassType = characterModel.Class;

            // The collection holds all seventeen stats, so HasStat and GetStat can reach SHIELD
            // and INMUNITY_TO_DEBUFF as well.
            statsCollection = new StatsCollection(new IStat[] { HP, ATK, DEF, INTE, AGI, MAG_DEF, CRIT, CRIT_DMG, BARRIER_HP, INVULNERABLE, CONFUSSION, SLEEP, DEFERRED_DAMAGE, STUNNED, PROVOKE, SHIELD, INMUNITY_TO_DEBUFF});
            skillsCollection = new SkillCollection(skills);

            View = characterModel.View;
            StaticId = characterModel.staticId;

        }

        internal bool HasStat(StatType type)
        {
            return statsCollection.HasStat(type);
        }

        public IStat GetStat(StatType type)
        {
            return statsCollection.GetStat(type);
        }

        public float GetStatValue(StatType type)
        {
            // Returns the current value. GetStatBaseValue below reads the base value of the same
            // stat, and both go through the collection lookup.
            return statsCollection.GetStat(type).GetCurrentValue();
        }

        public float GetStatBaseValue(StatType type)
        {
            return statsCollection.GetStat(type).GetBaseValue();
        }

        public List<IStat> GetStats()
        {
            // A new list is built on each call with fifteen stats. SHIELD and INMUNITY_TO_DEBUFF
            // are held in the collection but left out here.
            return new List<IStat> {
                HP,
                ATK,
                DEF,
                INTE,
                AGI,
                MAG_DEF,
                CRIT,
                CRIT_DMG,
                BARRIER_HP,
                INVULNERABLE,
                CONFUSSION,
                SLEEP,
                DEFERRED_DAMAGE,
                STUNNED,
                PROVOKE
            };
        }

        /// <summary>
        /// Modifier changes are handed to the collection that owns the stats.
        /// </summary>
        internal void AddModifier(StatModifier statModifier)
        {
            statsCollection.AddModifier(statModifier);
        }

        internal void RemoveModifier(StatModifier statModifier)
        {
            statsCollection.RemoveModifier(statModifier);
        }

        internal void AddModifierList(List<StatModifier> modifiers)
        {
            statsCollection.AddModifierList(modifiers);
        }
    }
}
