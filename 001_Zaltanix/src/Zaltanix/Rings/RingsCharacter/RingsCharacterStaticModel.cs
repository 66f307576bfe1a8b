/*
 * A JSON-mapped character template: per-stat base value arrays, each paired with the name of a
 * leveling curve, plus skills, element, role, class, test flag and fragment count. Newtonsoft
 * fills the protected and readonly fields marked [JsonProperty]. The public getters return cloned
 * arrays, so callers cannot alter the shared template, and they turn the element and class strings
 * into enums. GetStaticStats builds a cached FakeStat list from the first entry of each stat
 * array. RingsCharacterStaticModelFake builds a template without JSON by writing the same fields
 * through reflection with fixed values.
 */
using System;
using System.Collections.Generic;
using Zaltanix.RPG.Stats;
using Newtonsoft.Json;
using UnityEngine;
using Zaltanix.Rings.RPG;
using Zaltanix.Core.Game.Utils.ExtensionMethods;

namespace Zaltanix.Rings.RingsCharacter
{

    public class RingsCharacterStaticModel : zaltanix.core.model.character.CharacterStaticModel
    {
        [JsonProperty]
        protected int[] slot_levels;
        [JsonProperty]
        protected string[] slot_items;

        [JsonProperty]
        protected int[] atk;
        /// <summary>
        /// Each curve name is a key into the leveling dictionary that
        /// RingsCharacterModel.SetupStats looks up; readonly fields can still be filled by
        /// Newtonsoft because they carry [JsonProperty].
        /// </summary>
        [JsonProperty]
        public readonly string atk_curve;
        [JsonProperty]
        protected int[] def;
        [JsonProperty]
        public readonly string def_curve;
        [JsonProperty]
        protected int[] agi;
        [JsonProperty]
        public readonly string agi_curve;
        [JsonProperty]
        protected int[] mag_def;
        [JsonProperty]
        public readonly string mag_def_curve;
        [JsonProperty]
        protected int[] crit;
        [JsonProperty]
        public readonly string crit_curve;
        [JsonProperty]
        protected int[] crit_dmg;
        [JsonProperty]
        public readonly string crit_dmg_curve;
        [JsonProperty]
        protected int[] inte;
        [JsonProperty]
        public readonly string inte_curve;

        [JsonProperty]
        protected string[] skills;

        [JsonProperty]
        public readonly string prevolution_target;

        [JsonProperty]
        protected string element;
        [JsonProperty]
        public readonly ROL_TYPE ROL;
        [JsonProperty]
        protected bool test;
        [JsonProperty]
        protected string Class;

        [JsonProperty]
        protected int fragments_to_invoke;

        /// <summary>
        /// Every array getter clones on each call; a field absent from the JSON stays null, and the
        /// getter then throws NullReferenceException.
        /// </summary>
        public int[] SlotLevels
        {
            get
            {
                return (int[])slot_levels.Clone();
            }
        }

        public string[] SlotItems
        {
            get
            {
                return (string[])slot_items.Clone();
            }
        }


        [JsonIgnore]
        public int[] ATK
        {
            get
            {
                return (int[])atk.Clone();
            }
        }

        [JsonIgnore]
        public int[] DEF
        {
            get
            {
                return (int[])def.Clone();
            }
        }

        [JsonIgnore]
        public int[] AGI
        {
            get
            {
                return (int[])agi.Clone();
            }
        }

        [JsonIgnore]
        public int[] MAG_DEF
        {
            get
            {
                return (int[])mag_def.Clone();
            }
        }
        [JsonIgnore]
        public int[] CRIT
        {
            get
            {
                return (int[])crit.Clone();
            }
        }
        [JsonIgnore]
        public int[] CRIT_DMG
        {
            get
            {
                return (int[])crit_dmg.Clone();
            }
        }
        [JsonIgnore]
        public int[] INTE
        {
            get
            {
                return (int[])inte.Clone();
            }
        }

        [JsonIgnore]
        public string[] Skills
        {
            get
            {
                return (string[])skills.Clone();
            }
        }

        [JsonIgnore]
        public ELEMENT_TYPE Element
        {
            get
            {
                // FIRE is passed to ToEnum as the fallback for an element string that does not
                // parse.
                return element.ToEnum<ELEMENT_TYPE>(ELEMENT_TYPE.FIRE);
            }
        }

        public bool IsTestCharacter
        {
            get
            {
                return test;
            }
        }

        [JsonIgnore]
        public CLASS_TYPE CLASS
        {
            get
            {
                // SLIME is passed as the fallback for an unparsable class string.
                return Class.ToEnum<CLASS_TYPE>(CLASS_TYPE.SLIME);
            }
        }

        public int FragmentsToInvoke { get { return fragments_to_invoke; } }

        [JsonIgnore]
        public string LocalizedName
        {
            get
            {
                // The key is the view name in upper case plus a suffix, e.g. view "slime_a" gives
                // "SLIME_A_NAME".
                return LanguageWrapper.Get(view.ToUpper() + "_NAME", LanguageSheetType.CHARACTERS);
            }
        }

        [JsonIgnore]
        public string LocalizedSubtitle
        {
            get
            {
                return LanguageWrapper.Get(view.ToUpper() + "_SUBTITLE", LanguageSheetType.CHARACTERS);
            }
        }

        /// <summary>
        /// Built on the first GetStaticStats call and reused afterwards; the same list instance
        /// goes to every caller, so an edit by one caller shows up for all.
        /// </summary>
        List<FakeStat> staticStatsCollection;

        public List<FakeStat> GetStaticStats()
        {
            if (staticStatsCollection == null)
            {
                staticStatsCollection = new List<FakeStat>();
                //the hp is in the superclass
                FakeStat hp = new FakeStat(StatType.HP, HP[0], HP[0]);
                staticStatsCollection.Add(hp);
                // Only index 0 of each array is used, as both base and current value; an empty
                // array throws IndexOutOfRangeException. Each access also clones the whole array.
                FakeStat atk = new FakeStat(RingsStatType.ATK, ATK[0], ATK[0]);
                staticStatsCollection.Add(atk);
                FakeStat def = new FakeStat(RingsStatType.DEF, DEF[0], DEF[0]);
                staticStatsCollection.Add(def);
                FakeStat inte = new FakeStat(RingsStatType.INTE, INTE[0], INTE[0]);
                staticStatsCollection.Add(inte);
                FakeStat agi = new FakeStat(RingsStatType.AGI, AGI[0], AGI[0]);
                staticStatsCollection.Add(agi);
                FakeStat mag_def = new FakeStat(RingsStatType.MAG_DEF, MAG_DEF[0], MAG_DEF[0]);
                staticStatsCollection.Add(mag_def);
                FakeStat crit = new FakeStat(RingsStatType.CRIT, CRIT[0], CRIT[0]);
                staticStatsCollection.Add(crit);
                FakeStat crit_dmg = new FakeStat(RingsStatType.CRIT_DMG, CRIT_DMG[0], CRIT_DMG[0]);
                staticStatsCollection.Add(crit_dmg);
            }

            return staticStatsCollection;
        }

        /// <summary>
        /// A plain holder of a stat type with two values, detached from the Stat modifier
        /// machinery.
        /// </summary>
        public class FakeStat
        {
            public StatType type;
            public float baseValue;
            public float currentValue;

            public FakeStat(StatType _type, float _baseValue, float _currentValue)
            {
                type = _type;
                baseValue = _baseValue;
                currentValue = _currentValue;
            }
        }
    }

}

/// <summary>
/// Builds a template without JSON: fields are written through reflection, since id, view and the
/// readonly curve names cannot be assigned directly from here.
/// </summary>
public class RingsCharacterStaticModelFake : Zaltanix.Rings.RingsCharacter.RingsCharacterStaticModel
{
    public RingsCharacterStaticModelFake(string id, string element, System.Collections.Generic.List<string> skills)
        : base()
    {
        // GetField with no flags finds only public instance fields; if no field named "id" is
        // found it returns null and SetValue throws NullReferenceException.
        System.Reflection.FieldInfo idField = GetType().GetField("id");
        idField.SetValue(this, id);
        System.Reflection.FieldInfo viewField = GetType().GetField("view");
        viewField.SetValue(this, id);

        System.Type ringsType = typeof(Zaltanix.Rings.RingsCharacter.RingsCharacterStaticModel);
        System.Type baseType = typeof(zaltanix.core.model.character.CharacterStaticModel);

        // Each stat array has two entries, and index 0 is what GetStaticStats reports, e.g. ATK 3
        // and HP 100.
        SetupFields(baseType, "hp", new int[] { 100, 200 });
        SetupFields(ringsType, "atk", new int[] { 3, 6 });
        SetupFields(ringsType, "def", new int[] { 10, 20 });
        SetupFields(ringsType, "agi", new int[] { 10, 20 });
        SetupFields(ringsType, "mag_def", new int[] { 10, 20 });
        SetupFields(ringsType, "crit", new int[] { 10, 20 });
        SetupFields(ringsType, "crit_dmg", new int[] { 10, 20 });
        SetupFields(ringsType, "inte", new int[] { 10, 20 });

        SetupFields(baseType, "hp_curve", "lineal");
        SetupFields(ringsType, "atk_curve", "lineal");
        SetupFields(ringsType, "def_curve", "lineal");
        SetupFields(ringsType, "agi_curve", "lineal");
        SetupFields(ringsType, "mag_def_curve", "lineal");
        SetupFields(ringsType, "crit_curve", "lineal");
        SetupFields(ringsType, "crit_dmg_curve", "lineal");
        SetupFields(ringsType, "inte_curve", "lineal");

        this.element = element;
        // ToArray copies the list, so later changes to the caller's list do not reach the
        // template.
        this.skills = skills.ToArray();
    }

    private void SetupFields(System.Type type, string field, object value)
    {

        // Matching is by lower-cased substring and stops at the first hit, so the result depends
        // on the order GetFields returns. For example "crit" also matches crit_curve, crit_dmg and
        // crit_dmg_curve, and "def" also matches mag_def.
        System.Reflection.FieldInfo[] fieldS = type.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static);
        foreach (System.Reflection.FieldInfo finfo in fieldS)
        {
            if (finfo.Name.ToLower().Contains(field))
            {
                finfo.SetValue(this, value);
                break;
            }
        }
    }
}
