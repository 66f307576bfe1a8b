/*
 * A battle character whose HP and seven combat stats are built from its static template through
 * named leveling curves, then adjusted by equipped items and a ring bonus. The constructor
 * subscribes to level changes, so each level update runs SetupStats. SetupStats rebuilds every
 * stat, re-equips the equipped items so their modifiers land on the new stat objects, and
 * reapplies the ring bonus. EquipRingsBonus finds the "EQUIPED_RINGS" inventory, hands its rings
 * to the bonus calculator and adds the single resulting modifier to the stat of matching type. The
 * other members expose template or dynamic data, mostly as fresh list copies.
 */
using System;
using System.Collections.Generic;
using zaltanix.core.model.character;
using Zaltanix.RPG.Stats;
using Zaltanix.Rings.Items;
using zaltanix.corebase;
using UniRx;
using System.Linq;
using Zaltanix.Rings.RPG;
using zaltanix.coreserver.controllers;
using Zaltanix.Rings.Gameplay.Skill;
using Zaltanix.Core.Game.Utils.ExtensionMethods;

namespace Zaltanix.Rings.RingsCharacter
{
    public class RingsCharacterModel : Character
    {
        IStat ATK;
        IStat DEF;
        IStat INTE;
        IStat AGI;
        IStat MAG_DEF;
        IStat CRIT;
        IStat CRIT_DMG;

        ItemRingBonusCalculator bonusCalculator;
        /// <summary>
        /// Holds the last ring modifier that was applied; it is only updated when a stat of the
        /// modifier's type exists.
        /// </summary>
        StatModifier ringsBonus;

        public StatModifier RingsBonus { get { return ringsBonus; } set { ringsBonus = value; } }

        internal RingsCharacterModel(RingsCharacterStaticModel staticModel, RingsCharacterDynamicModel dynamicModel,
                                     Dictionary<string, LevelingStaticModel> leveling, Dictionary<string, Inventory> inventories,
                                     ItemRingBonusCalculator ringsBonuses)
                : base(staticModel, dynamicModel, leveling, inventories)
        {
            // The subscription is made before bonusCalculator is assigned, so a SetupStats call
            // that runs this early skips the ring bonus through its null check.
            Data.rxLevel.Subscribe(x => { SetupStats(); });
            bonusCalculator = ringsBonuses;
            // Applies the bonus once bonusCalculator is set, so stats built before that point
            // still get it.
            EquipRingsBonus();
        }

        public new RingsCharacterStaticModel staticModel
        {
            get
            {
                return (RingsCharacterStaticModel)Template;
            }
        }

        public new RingsCharacterDynamicModel dynamicModel
        {
            get
            {
                return (RingsCharacterDynamicModel)Data;
            }
        }


        /// <summary>
        /// Only the inventory whose template id is "EQUIPED_RINGS" is used, and non-ring items in
        /// it are ignored. An empty ring inventory returns from the whole method, so any later
        /// inventories are not scanned and ringsBonus keeps its previous value.
        /// </summary>
        protected void EquipRingsBonus()
        {
            foreach (Inventory inv in inventories.Values)
            {
                if (inv.TemplateId == "EQUIPED_RINGS")
                {
                    List<ItemRing> ringsEquiped = new List<ItemRing>();

                    List<Item> items = inv.GetItems();
                    //Check for no items on inventory
                    if (items.Count == 0)
                        return;

                    foreach (Item item in items)
                    {
                        if (item is ItemRing)
                        {
                            ringsEquiped.Add((ItemRing)item);
                        }
                    }

                    StatModifier modifier = bonusCalculator.CalculateBonus(ringsEquiped);
                    // GetStat yields null when the collection has no stat of the modifier's type;
                    // in that case the bonus is dropped silently.
                    Stat modifierStat = (Stat)statsCollection.GetStat(modifier.type);
                    if (modifierStat != null)
                    {

                        modifierStat.AddModifier(modifier);

                        ringsBonus = modifier;

                    }
                }
            }
        }

        public override void SetupStats()
        {
            RingsCharacterStaticModel staticMD = (RingsCharacterStaticModel)Template;
            // Clearing and creating new Stat objects discards every modifier applied earlier,
            // which is why items and the ring bonus are applied again below.
            statsCollection.Clear();
            // Each stat pairs the template's base value array with the curve named by the
            // template; a curve name missing from leveling throws KeyNotFoundException at the
            // dictionary indexer.
            HP = new Stat(StatType.HP, CalculateStatValue(staticMD.HP, leveling[staticMD.hp_curve].Curve));
            ATK = new Stat(RingsStatType.ATK, CalculateStatValue(staticMD.ATK, leveling[staticMD.atk_curve].Curve));
            DEF = new Stat(RingsStatType.DEF, CalculateStatValue(staticMD.DEF, leveling[staticMD.def_curve].Curve));
            INTE = new Stat(RingsStatType.INTE, CalculateStatValue(staticMD.INTE, leveling[staticMD.inte_curve].Curve));
            AGI = new Stat(RingsStatType.AGI, CalculateStatValue(staticMD.AGI, leveling[staticMD.agi_curve].Curve));
            MAG_DEF = new Stat(RingsStatType.MAG_DEF, CalculateStatValue(staticMD.MAG_DEF, leveling[staticMD.mag_def_curve].Curve));
            CRIT = new Stat(RingsStatType.CRIT, CalculateStatValue(staticMD.CRIT, leveling[staticMD.crit_curve].Curve));
            CRIT_DMG = new Stat(RingsStatType.CRIT_DMG, CalculateStatValue(staticMD.CRIT_DMG, leveling[staticMD.crit_dmg_curve].Curve));
            statsCollection.AddStats(HP, ATK, DEF, INTE, AGI, MAG_DEF, CRIT, CRIT_DMG);

            // A snapshot is taken so the items to re-equip stay fixed whatever UnEquipItems does
            // to equipedItems.
            List<Item> items = new List<Item>(equipedItems.ToArray());
            UnEquipItems(items);
            EquipItems(items.ToArray());

            if (bonusCalculator != null)
            {
                EquipRingsBonus();
            }
        }

        /// <summary>
        /// Only Template changes, so level, equipped items and ring bonus carry over to the evolved
        /// form once SetupStats rebuilds the stats.
        /// </summary>
        public void Evolve(RingsCharacterStaticModel modelToEvolve)
        {
            Template = modelToEvolve;
            SetupStats();
        }

        /// <summary>
        /// The order is fixed, HP first; entries are null until SetupStats has run.
        /// </summary>
        public List<IStat> GetStats()
        {
            return new List<IStat> { HP, ATK, DEF, INTE, AGI, MAG_DEF, CRIT, CRIT_DMG };
        }

        /// <summary>
        /// Linear search over the eight stats. A missing type logs an error and returns
        /// Stat.NullStat, never null.
        /// </summary>
        public IStat GetStat(StatType type)
        {
            List<IStat> stats = GetStats();

            for (int i = 0; i < stats.Count; i++)
            {
                if (stats[i].Type == type)
                    return stats[i];
            }

            UnityEngine.Debug.LogError("No se ha encontrado el stat de tipo " + type.ToString() + " en el personaje " + TemplateId);
            return Stat.NullStat;
        }

        /// <summary>
        /// A copy, so changes to the returned list do not touch the template's skills.
        /// </summary>
        public List<string> SkillsList
        {
            get
            {
                return new List<string>(staticModel.Skills);
            }
        }

        public ELEMENT_TYPE ElementType
        {
            get
            {
                return staticModel.Element;
            }
        }

        public CLASS_TYPE Class
        {
            get
            {
                return staticModel.CLASS;
            }
        }

        public bool IsATestCharacter
        {
            get
            {
                return staticModel.IsTestCharacter;
            }
        }

        public string View 
        {
            get 
            {
                return Template.view;
            }
        }

        public int GetLevel ()
        {
            int level = 0;
            // Truncates Data.level to int; for example 4.9 would become 4.
            level = (int)Data.level;
            return level;
        }

        public List<string> EvolutionItems
        {
            get
            {
                return new List<string>(staticModel.EvolutionItems);
            }
        }

        public List<int> EvolutionQuantities
        {
            get
            {
                return new List<int>(staticModel.EvolutionQuantity);
            }
        }

        public List<string> EvolutionResources
        {
            get { return new List<string>(staticModel.EvolutionResources); }
        }

        public List<int> EvolutionAmount
        {
            get { return new List<int>(staticModel.EvolutionAmount); }
        }


        public int FragmentsToInvoke
        {
            get
            {
                return staticModel.FragmentsToInvoke;
            }
        }

        public ROL_TYPE ROL
        {
            get
            {
                return staticModel.ROL;
            }
        }

        /// <summary>
        /// Returns the same value as Class.
        /// </summary>
        public CLASS_TYPE CLASS
        {
            get
            {
                return staticModel.CLASS;
            }
        }

        public int rarity
        {
            get
            {
                return staticModel.rarity;
            }
        }

        public int xp
        {
            get
            {
                return dynamicModel.xp;
            }
        }

        public int max_xp
        {
            get
            {
                return dynamicModel.max_xp;
            }
        }

        public float percent_xp
        {
            get
            {
                return dynamicModel.percent_xp;
            }
        }

        public string LocalizedName
        {
            get
            {
                return staticModel.LocalizedName;
            }
        }

        public string LocalizedSubtitle
        {
            get
            {
                return staticModel.LocalizedSubtitle;
            }
        }

        public SkillDynamicModel GetDynamicSkillByName(string _skillName)
        {
            return dynamicModel.GetSkillByID(_skillName);
        }

        public DateTime TowerNextAvailableTime
        {
            get
            {
                // Converted from the stored form by the ToDateTime extension on each read.
                return dynamicModel.TowerNextAvailableTime.ToDateTime();
            }
        }
    }
}
