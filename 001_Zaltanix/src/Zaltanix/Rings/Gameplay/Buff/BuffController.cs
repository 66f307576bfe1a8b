/*
 * Keeps a character's active Buff list and advances it in two passes. UpdateBuffs runs health
 * buffs first, then poison, ignite, damage and deferred-damage effects, and
 * UpdateBuffsOnTurnFinish runs every other effect type; both collect expired buffs and delete them
 * after iterating. AddBuff applies a buff's initial modifier before storing it, and
 * CanIAddThisBuff decides whether a new buff stacks or only extends an existing one. The removal
 * helpers shuffle the list before picking which buffs to drop. BuffFactory builds Buff objects,
 * mapping each effect type to a stat modifier and deciding which effects act every turn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zaltanix.Rings.RingsCharacter;
using Zaltanix.Rings.Utils;
using UnityEngine;
using Zaltanix.Rings.Gameplay.Skill;
using Zaltanix.Rings.RPG;
using Zaltanix.RPG.Stats;

namespace Zaltanix.Rings.Gameplay.Buff
{
	public class BuffController
    {
        /// <summary>
        /// GetBuffs returns this same list object, so callers who change it change the stored
        /// buffs.
        /// </summary>
        private List<Buff> buffs;

        /// <summary>
        /// Effects executed in UpdateBuffs before all others; UpdateBuffsOnTurnFinish skips them.
        /// </summary>
        private List<EffectType> buffsFirstOfFirst = new List<EffectType>
        {
            EffectType.HEALTH_BUFF
        };


        /// <summary>
        /// Effects executed in UpdateBuffs right after buffsFirstOfFirst. The two lists share no
        /// entry, so no buff runs twice in one UpdateBuffs call.
        /// </summary>
        private List<EffectType> buffsFirst = new List<EffectType>
        {
            EffectType.POISON_DEBUFF,
            EffectType.IGNITE_DEBUFF,
            EffectType.DAMAGE,
            EffectType.DEFERRED_DAMAGE_BUFF,
            EffectType.DEFERRED_DAMAGE_DEBUFF
        };

        public BuffController()
        {
            buffs = new List<Buff>();
        }

        public List<Buff> GetBuffs()
        {
            return buffs;
        }

       
       /// <summary>
       /// Each matching buff's Execute is called once. Expired ones are gathered and deleted only
       /// after both loops, so the index loops never see the list shrink under them.
       /// </summary>
       public void UpdateBuffs()
        {
            List<Buff> buffsToDelete = new List<Buff>();
            for (int i = 0; i < buffs.Count; i++)
            {
                if (buffsFirstOfFirst.Contains(buffs[i].EffectType))
                {
                    if (buffs[i].Execute())
                    {
                        buffsToDelete.Add(buffs[i]);
                    }
                }
            }

            for (int i = 0; i < buffs.Count; i++)
            {
                if (buffsFirst.Contains(buffs[i].EffectType))
                {
                    if (buffs[i].Execute())
                    {
                        buffsToDelete.Add(buffs[i]);
                    }
                }
            }

            for (int i = 0; i < buffsToDelete.Count; i++)
            {
                DeleteBuff(buffsToDelete[i]);
            }
        }

        /// <summary>
        /// Runs Execute on every buff whose type is in neither priority list, so each buff is
        /// handled by exactly one of the two update methods.
        /// </summary>
        public void UpdateBuffsOnTurnFinish()
        {
            List<Buff> buffsToDelete = new List<Buff>();
            for (int i = 0; i < buffs.Count; i++)
            {
                if (!buffsFirst.Contains(buffs[i].EffectType) && !buffsFirstOfFirst.Contains(buffs[i].EffectType))
                {
                    if (buffs[i].Execute())
                    {
                        buffsToDelete.Add(buffs[i]);
                    }
                }
            }
            

            for (int i = 0; i < buffsToDelete.Count; i++)
            {
                DeleteBuff(buffsToDelete[i]);
            }

        }

        /// <summary>
        /// Initialize runs before the buff is stored, so a non-periodic modifier takes effect at
        /// once. AddBuff itself performs no duplicate check; CanIAddThisBuff holds that rule.
        /// </summary>
        public void AddBuff(Buff buff)
        {
            buff.Initialize();
            buffs.Add(buff);

        }

        /// <summary>
        /// Removes only the list entry and leaves the buff's modifier alone, unlike
        /// Buff.RemoveBuff.
        /// </summary>
        public void DeleteBuff(Buff buff)
        {
            buffs.Remove(buff);
        }

        /// <summary>
        /// Applies the skill result's modifier straight to the given character with no Buff object,
        /// so nothing counts it down or removes it later.
        /// </summary>
        public void CreateApplyDirectBuff(RingsBattleCharacterController from, SkillResultTarget skillResultTarget)
        {
            from.ApplyStatModifier(skillResultTarget.statModifier);
        }

        /// <summary>
        /// Looks only at the first stored buff with the same effect type. Stackable types return
        /// true; otherwise the stored buff keeps the longer duration and false is returned.
        /// Example: an ATTACK_BUFF with 1 turn left and a new one with 3 gives the stored buff 3
        /// turns and returns false. With no match at all, the result is true.
        /// </summary>
        public bool CanIAddThisBuff(Buff buff)
        {
            foreach (var t in buffs)
            {
                if (t.EffectType == buff.EffectType)
                {
                    if (CanIHaveMoreThanOneBuff(buff.EffectType))
                        return true;

                    if (buff.DurationValue > t.DurationValue)
                    {
                        t.GetHighestDuration(buff);
                    }
                    
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Effects listed here may coexist as separate Buff entries; DEFERRED_DAMAGE_DEBUFF, for
        /// one, is not among them.
        /// </summary>
        public bool CanIHaveMoreThanOneBuff(EffectType buffType)
        {
            if (buffType == EffectType.POISON_DEBUFF || buffType == EffectType.IGNITE_DEBUFF || buffType == EffectType.HEALTH_BUFF ||
                buffType == EffectType.DEFERRED_DAMAGE_BUFF ||
                buffType == EffectType.TRANSFER_ATK_BUFF || buffType == EffectType.TRANSFER_ATK_DEBUFF)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Removes up to amount buffs of the given class in random order, taking the modifier off
        /// each through Buff.RemoveBuff.
        /// </summary>
        public void RemoveRandomBuffs(int amount, BuffType buffType)
        {
            // buffsAux is the same list object, so the shuffle reorders the stored buffs
            // themselves, and buffs[i] below is the same entry as buffsAux[i].
            var buffsAux = buffs;
            RingsUtils.ShuffleList(buffsAux);

            var buffsToRemove = new List<Buff>();

            for (int i = 0; i < buffsAux.Count; i++)
            {
                if (buffsAux[i].BuffType == buffType)
                {
                    buffsToRemove.Add(buffs[i]);
                    // The count is checked after adding, so an amount of 0 or less still removes
                    // one match; an amount of 2 with three matches removes two.
                    amount--;
                    if (amount <= 0)
                        break;
                }
            }

            foreach (var o in buffsToRemove)
            {
                o.RemoveBuff();
                buffs.Remove(o);
            }
        }

        /// <summary>
        /// Only empties the list: no Buff.RemoveBuff runs, so modifiers that Initialize applied
        /// stay on the character.
        /// </summary>
        public void RemoveAllBuffs()
        {
            buffs.Clear();
        }

        /// <summary>
        /// Same shuffled selection as RemoveRandomBuffs, but matching one exact effect type instead
        /// of the buff/debuff class. An amount of 0 or less still removes one match if any exists.
        /// </summary>
        public void RemoveBuff(int amount, EffectType effectType)
        {
            var buffsAux = buffs;
            RingsUtils.ShuffleList(buffsAux);

            var buffsToRemove = new List<Buff>();

            for (int i = 0; i < buffsAux.Count; i++)
            {
                if (buffsAux[i].EffectType == effectType)
                {
                    buffsToRemove.Add(buffs[i]);
                    amount--;
                    if (amount <= 0)
                        break;
                }
            }

            foreach (var o in buffsToRemove)
            {
                o.RemoveBuff();
                buffs.Remove(o);
            }
        }

        /// <summary>
        /// True if any stored buff has this exact effect type, stacked or not.
        /// </summary>
        public bool HasBuff(EffectType _type)
        {
            foreach (Buff b in buffs)
            {
                if (b.EffectType == _type)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Uses the name-based test in Buff.IsEffectADebuff, so STUN counts as a debuff here.
        /// </summary>
        public bool HasAnyDebuff()
        {
            foreach (Buff b in buffs)
            {
                if (Buff.IsEffectADebuff(b.EffectType))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// True when at least one entry is not a debuff by that same test; a list holding only
        /// debuffs, or nothing at all, gives false.
        /// </summary>
        public bool HasAnyBuff()
        {
            foreach (Buff b in buffs)
            {
                if (!Buff.IsEffectADebuff(b.EffectType))
                    return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Builds Buff objects; CreateBuff also chooses the stat modifier from the effect type.
    /// </summary>
    public static class BuffFactory
    {
        /// <summary>
        /// Stat buffs and debuffs use the fixed ConfigGameplay.BASE_STAT_MODIFIER, and flag-like
        /// effects use 1. That leaves _amount mattering only for the transfer, poison, ignite,
        /// health, damage, revive, stun, provoke, CRIT_BUFF and CRIT_DEBUFF cases.
        /// _amountInPercentage is read only by poison, ignite and health.
        /// </summary>
        public static Buff CreateBuff(StatModifierFactory statFactory, RingsBattleCharacterController _characterController, EffectType _effectType, int _duration, int _initialDelay, int _cooldown, float _amount, bool _amountInPercentage, RingsBattleCharacterController _from)
        {
            StatModifier statModifier;

            switch (_effectType)
            {
                    
                case EffectType.TRANSFER_ATK_BUFF:
                    statModifier = statFactory.CreateAddModifier(RPG.RingsStatType.ATK, string.Empty, _amount);
                    break;

                case EffectType.TRANSFER_ATK_DEBUFF:
                    statModifier = statFactory.CreateSubModifier(RPG.RingsStatType.ATK, string.Empty, _amount);
                    break;

                case EffectType.AGILITY_BUFF:
                    statModifier = statFactory.CreateMultModifier(RPG.RingsStatType.AGI, string.Empty, ConfigGameplay.BASE_STAT_MODIFIER);
                    break;

                case EffectType.AGILITY_DEBUFF:
                    statModifier = statFactory.CreateSubMultModifier(RPG.RingsStatType.AGI, string.Empty, ConfigGameplay.BASE_STAT_MODIFIER);
                    break;

                case EffectType.ATTACK_BUFF:
                    statModifier = statFactory.CreateMultModifier(RPG.RingsStatType.ATK, string.Empty, ConfigGameplay.BASE_STAT_MODIFIER);
                    break;

                case EffectType.ATTACK_DEBUFF:
                    statModifier = statFactory.CreateSubMultModifier(RPG.RingsStatType.ATK, string.Empty, ConfigGameplay.BASE_STAT_MODIFIER);
                    break;


                case EffectType.BARRIER_BUFF:
                    statModifier = statFactory.CreateAddModifier(RingsStatType.BARRIER_HP, string.Empty, 1);
                    break;

                case EffectType.BARRIER_DEBUFF:
                    statModifier = statFactory.CreateSubModifier(RingsStatType.BARRIER_HP, string.Empty, 1);
                    break;

                case EffectType.CONFUSION_BUF:
                    statModifier = statFactory.CreateAddModifier(RingsStatType.CONFUSSION, string.Empty, 1);
                    break;

                case EffectType.CONFUSION_DEBUFF:
                    statModifier = statFactory.CreateSubModifier(RingsStatType.CONFUSSION, string.Empty, 1);
                    break;

                case EffectType.DEFENSE_BUFF:
                    statModifier = statFactory.CreateMultModifier(RPG.RingsStatType.DEF, string.Empty, ConfigGameplay.BASE_STAT_MODIFIER);
                    break;

                case EffectType.DEFENSE_DEBUFF:
                    statModifier = statFactory.CreateSubMultModifier(RPG.RingsStatType.DEF, string.Empty, ConfigGameplay.BASE_STAT_MODIFIER);
                    break;

                case EffectType.MAGIC_DEFENSE_BUFF:
                    statModifier = statFactory.CreateMultModifier(RPG.RingsStatType.MAG_DEF, string.Empty,ConfigGameplay.BASE_STAT_MODIFIER);
                    break;

                case EffectType.MAGIC_DEFENSE_DEBUFF:
                    statModifier = statFactory.CreateSubMultModifier(RPG.RingsStatType.MAG_DEF, string.Empty, ConfigGameplay.BASE_STAT_MODIFIER);
                    break;

                case EffectType.DEFERRED_DAMAGE_BUFF:
                    statModifier = statFactory.CreateMultModifier(RingsStatType.DEFERRED_DAMAGE, string.Empty, ConfigGameplay.BASE_STAT_MODIFIER);
                    break;

                case EffectType.DEFERRED_DAMAGE_DEBUFF:
                    statModifier = statFactory.CreateSubMultModifier(RingsStatType.DEFERRED_DAMAGE, string.Empty, ConfigGameplay.BASE_STAT_MODIFIER);
                    break;

                case EffectType.INMUNITY_BUFF:
                    statModifier = statFactory.CreateAddModifier(RingsStatType.INVULNERABLE, string.Empty, 1);
                    break;

                case EffectType.INMUNITY_DEBUFF:
                    statModifier = statFactory.CreateSubMultModifier(RingsStatType.INVULNERABLE, string.Empty, 1);
                    break;

                case EffectType.INMUNITY_TO_DBFF_BUFF:
                    statModifier = statFactory.CreateAddModifier(RingsStatType.INMUNE_TO_DEBUFF, string.Empty, 1);
                    break;

                case EffectType.SHIELD_BUFF:
                    statModifier = statFactory.CreateAddModifier(RingsStatType.SHIELD, string.Empty, 1);
                    break;

                case EffectType.SHIELD_DEBUFF:
                    statModifier = statFactory.CreateSubMultModifier(RingsStatType.SHIELD, string.Empty, 1);
                    break;

                case EffectType.INTELLIGENCE_BUFF:
                    statModifier = statFactory.CreateMultModifier(RingsStatType.INTE, string.Empty,ConfigGameplay.BASE_STAT_MODIFIER);
                    break;

                case EffectType.INTELLIGENCE_DEBUFF:
                    statModifier = statFactory.CreateSubMultModifier(RingsStatType.INTE, string.Empty, ConfigGameplay.BASE_STAT_MODIFIER);
                    break;

                case EffectType.POISON_DEBUFF:
                case EffectType.IGNITE_DEBUFF:
                    // Percentage amounts go through CreateSubMultModifier and flat ones through
                    // CreateSubModifier; both target HP and pass true as the extra argument.
                    if (_amountInPercentage)
                    {
                        statModifier = statFactory.CreateSubMultModifier(StatType.HP, string.Empty, _amount, true);

                    }
                    else
                    {
                        statModifier = statFactory.CreateSubModifier(StatType.HP, string.Empty, _amount, true);
                    }

                    break;

                case EffectType.HEALTH_BUFF:
                    if (_amountInPercentage)
                        statModifier = statFactory.CreateMultModifier(StatType.HP, string.Empty, _amount,
                            true);
                    else
                        statModifier = statFactory.CreateAddModifier(StatType.HP, string.Empty, _amount, true);
                    break;

                case EffectType.SLEEP_BUFF:
                    statModifier = statFactory.CreateAddModifier(RingsStatType.SLEEP, string.Empty, 1);
                    break;

                case EffectType.SLEEP_DEBUFF:
                    statModifier = statFactory.CreateSubModifier(RingsStatType.SLEEP, string.Empty, 1);
                    break;

                case EffectType.CLEAN_BUFF:
                    statModifier = statFactory.CreateMultModifier(StatType.NONE, string.Empty,ConfigGameplay.BASE_STAT_MODIFIER);
                    break;

                // DAMAGE and REVIVE both build an HP multiplier from _amount, and neither of them
                // runs every turn.
                case EffectType.DAMAGE:
                    statModifier = statFactory.CreateMultModifier(StatType.HP, string.Empty, _amount, true);
                    break;

                case EffectType.REVIVE:
                    statModifier = statFactory.CreateMultModifier(StatType.HP, string.Empty, _amount, true);
                    break;

                case EffectType.STUN:
                    statModifier = statFactory.CreateAddModifier(RingsStatType.STUNNED, string.Empty, _amount);
                    break;

                    
                case EffectType.PROVOKED:
                    statModifier = statFactory.CreateAddModifier(RingsStatType.PROVOKED, string.Empty, _amount);
                    break;

                case EffectType.PROVOKER:
                    statModifier = statFactory.CreateAddModifier(RingsStatType.PROVOKER, string.Empty, _amount);
                    break;

                case EffectType.CRIT_BUFF:
                    statModifier = statFactory.CreateAddModifier(RingsStatType.CRIT, string.Empty, _amount);
                    break;

                case EffectType.CRIT_DEBUFF:
                    statModifier = statFactory.CreateSubModifier(RingsStatType.CRIT, string.Empty, _amount);
                    break;

                case EffectType.CRIT_DMG_BUFF:
                    statModifier = statFactory.CreateMultModifier(RingsStatType.CRIT_DMG, string.Empty, ConfigGameplay.BASE_STAT_MODIFIER);
                    break;

                case EffectType.CRIT_DMG_DEBUFF:
                    statModifier = statFactory.CreateSubMultModifier(RingsStatType.CRIT_DMG, string.Empty, ConfigGameplay.BASE_STAT_MODIFIER);
                    break;


                // Unmapped effect types are logged as errors and get an HP add modifier of 0, so a
                // Buff is still returned.
                default:
                    Debug.LogError("BUFF NOT DEFINED FOR THE EFFECT " + _effectType);
                    statModifier = statFactory.CreateAddModifier(StatType.HP, string.Empty, 0);
                    break;
            }

            // Only poison, ignite and health buffs act every turn; every other effect is applied
            // once by Initialize and removed when its duration ends.
            bool isExecuteEveryTurn = true;
            if (_effectType != EffectType.POISON_DEBUFF && _effectType != EffectType.IGNITE_DEBUFF && _effectType != EffectType.HEALTH_BUFF)
            {
                isExecuteEveryTurn = false;
            }

            // _amount is also stored as the buff's damage, which ExecuteLastTime deals when the
            // effect is DEFERRED_DAMAGE_DEBUFF.
            var buff = new Buff(_characterController, _effectType, statModifier, _duration, _initialDelay, _cooldown, isExecuteEveryTurn, _from, _amount);
            
            return buff;
        }


        /// <summary>
        /// Wraps a ready-made modifier under the same every-turn rule, storing no source character
        /// and zero damage.
        /// </summary>
        public static Buff CreateBuffFromStatModifier(StatModifier _statModifier, RingsBattleCharacterController _characterController, EffectType _effectType, int _duration, int _initialDelay, int _cooldown, float _amount, bool _amountInPercentage)
        {
            var statModifier = _statModifier;

            bool isExecuteEveryTurn = true;
            if (_effectType != EffectType.POISON_DEBUFF && _effectType != EffectType.IGNITE_DEBUFF && _effectType != EffectType.HEALTH_BUFF)
            {
                isExecuteEveryTurn = false;
            }

            var buff = new Buff(_characterController, _effectType, statModifier, _duration, _initialDelay, _cooldown, isExecuteEveryTurn, null,0);

            return buff;
        }

        
    }
}
