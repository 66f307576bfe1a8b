/*
 * Tracks one timed stat effect on a battle character. The constructor classes it as buff or debuff
 * from the effect name and marks it as self-cast when source and target are the same. Initialize
 * applies its modifier once for non-periodic effects. Each Execute call counts down the delay and
 * then the duration, reapplying the modifier every turn for periodic effects. When the duration
 * reaches zero, the final step removes the modifier, reapplies it once more, or deals the stored
 * damage for deferred damage, and Execute returns true so the owner drops it.
 */
using Zaltanix.Rings.RingsCharacter;
using UnityEngine;
using System;
using UniRx;
using Zaltanix.Rings.Gameplay.Skill;
using Zaltanix.Rings.Utils;
using Zaltanix.RPG.Stats;

namespace Zaltanix.Rings.Gameplay.Buff
{
	public class Buff
    {
        private RingsBattleCharacterController character;
        private RingsBattleCharacterController from;
        private float damage;
        private EffectType effectType;
        private StatModifier statModifier;
        private int initialDelay;
        /// <summary>
        /// Reactive so listeners can follow the remaining turns through Duration; RemoveBuff and
        /// GetHighestDuration also push new values through it.
        /// </summary>
        private ReactiveProperty<int> duration = new ReactiveProperty<int>();
        private BuffType buffType;
        private int cooldown;
        private bool executeEveryTurn;
        
        /// <summary>
        /// Set when the source is the target. The first Execute call then only clears it, so no
        /// delay or duration is spent on that call.
        /// </summary>
        private bool myOwnBuff;

        public Buff(RingsBattleCharacterController _character, EffectType _effectType, StatModifier _statModifier, int _duration, int _initialDelay, int _cooldown, bool _executeEveryTurn, RingsBattleCharacterController _from, float _damage)
        {
            character = _character;
            from = _from;
            damage = _damage;
            effectType = _effectType;
            statModifier = _statModifier;
            duration.Value = _duration;
            initialDelay = _initialDelay;
            cooldown = _cooldown;
            executeEveryTurn = _executeEveryTurn;
            
            if (_from == _character)
            {
                myOwnBuff = true;
            }
            else
            {
                myOwnBuff = false;
            }
            if (IsEffectADebuff(effectType))
                buffType = BuffType.DEBUFF;
            else
                buffType = BuffType.BUFF;
        }

        public EffectType EffectType
        {
            get { return effectType; }
        }

        public StatModifier StatModifier
        {
            get { return statModifier; }
        }

        public int InitialDelay
        {
            get { return initialDelay; }
        }

        public int DurationValue
        {
            get { return duration.Value; }
        }

        public IObservable<int> Duration
        {
            get { return duration.AsObservable(); }
        }

        public BuffType BuffType
        {
            get { return buffType; }
        }

        /// <summary>
        /// Keeps the larger of the two remaining durations; for example, 2 here and 4 in newBuff
        /// leaves 4, while 5 here stays 5.
        /// </summary>
        public void GetHighestDuration(Buff newBuff)
        {
            if(newBuff.duration.Value>duration.Value)
            {
                duration.Value = newBuff.duration.Value;
            }
        }

        public int Cooldown
        {
            get { return cooldown; }
        }

        public bool ExecuteEveryTurn
        {
            get { return executeEveryTurn; }
        }

        public void Initialize()
        {
            if (!executeEveryTurn)
            {
                Debug.Log("#Buff#  BUFF INITIALIZED APPLIED TO " + character.view.name + "  Type  " + effectType + "  STAT " + statModifier.type + "   VALUE " + statModifier.GetValue());
                character.ApplyStatModifier(statModifier);
            }
            
        }

        
        /// <summary>
        /// Returns true only when this call used up the duration. Example with duration 2, no
        /// delay, not self-cast: the first call leaves 1 and, for a periodic effect, applies the
        /// modifier and marks the character dead at HP 0 or below. The second call reaches 0 and
        /// runs ExecuteLastTime.
        /// </summary>
        public bool Execute()
        {
            if (myOwnBuff)
            {
                myOwnBuff = false;
                return false;
            }
            if (initialDelay > 0)
            {
                initialDelay--;
                return false;
            }

            duration.Value -= 1;

            if (duration.Value <= 0)
            {
                ExecuteLastTime();
                return true;
            }
            else
            {
                if (executeEveryTurn)
                {
                    float fromHp = character.GetStatValue(StatType.HP);
                    character.ApplyStatModifier(statModifier);
                    float toHp = character.GetStatValue(StatType.HP);
                    if (toHp <= 0)
                    {
                        character.SetCharacterAsDead();
                    } 
                    Debug.Log("#Buff#  BUFF TURN APPLIED TO " + character.ID + "  Type  " + effectType + "  STAT " + statModifier.type + "   VALUE " + statModifier.GetValue()+"    FROM "+ fromHp + "   TO "+ toHp);
                }
                return false;
            }
        }

        /// <summary>
        /// Periodic effects get one last application here, so a duration of 2 applies the modifier
        /// on both calls. Non-periodic ones lose the modifier that Initialize applied.
        /// </summary>
        private void ExecuteLastTime()
        {
            if (effectType == EffectType.DEFERRED_DAMAGE_DEBUFF)
            {
                float fromHp = character.GetStatValue(StatType.HP);
                character.ApplyDamage(character,from,effectType.ToString(), damage, SkillResultIsCritical.REGULAR);
                character.RemoveStatModifier(statModifier);
                float toHp = character.GetStatValue(StatType.HP);
                if (toHp <= 0)
                {
                    character.SetCharacterAsDead();
                }
            }
            else if (executeEveryTurn)
            {
                float fromHp = character.GetStatValue(StatType.HP);
                character.ApplyStatModifier(statModifier);
                float toHp = character.GetStatValue(StatType.HP);
                if (toHp <= 0)
                {
                    character.SetCharacterAsDead();
                }
            }
            else
            {
                character.RemoveStatModifier(statModifier);
            }
            
        }

        /// <summary>
        /// Zeroing the duration notifies Duration subscribers. Only non-periodic effects had their
        /// modifier applied by Initialize, so only they remove it here.
        /// </summary>
        public void RemoveBuff()
        {
            duration.Value = 0;
            if (!executeEveryTurn)
            {
                character.RemoveStatModifier(statModifier);
            }
        }

        /// <summary>
        /// Classifies by the enum name. Any name containing DEBUF, ignoring case, or exactly STUN
        /// counts as a debuff, so POISON_DEBUFF is a debuff while CONFUSION_BUF and CLEAN_BUFF are
        /// buffs.
        /// </summary>
        public static bool IsEffectADebuff(EffectType effectType)
        {
            if(effectType.ToString().ToUpper().Contains("DEBUF"))
            {
                return true;
            }
            else if(effectType.ToString().ToUpper() == "STUN")
            {
                return true;
            }
            return false;
        }

    }
}
