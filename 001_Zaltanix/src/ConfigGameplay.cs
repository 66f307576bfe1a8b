using Zaltanix.RPG.Stats;
using Zaltanix.Rings.RPG;
using Zaltanix.Rings.RingsCharacter;

public static class ConfigGameplay
{
	// Multiplier of the stat buffs and debuffs (+/- 30% of the stat).
	public const float BASE_STAT_MODIFIER = 0.3f;
	// Part of the base HP a living character recovers before each new wave.
	public const float NEW_WAVE_HP_RECOVERY = 0.2f;
	// Damage multiplier when the attacker's element beats the target's, and when it is beaten.
	public const float ELEMENT_STRONGER_DAMAGE = 1.5f;
	public const float ELEMENT_WEAKER_DAMAGE = 0.75f;
	// Damage multiplier while the target has a shield.
	public const float SHIELD_DAMAGE = 0.5f;
	// Experience needed per level: level n needs n * XP_PER_LEVEL to reach n + 1.
	public const int XP_PER_LEVEL = 100;

	public enum BATTLE_RESULT
	{
		NULL,
		VICTORY,
		DEFEAT,
		DRAW
	}

	// How a stat is read: its base value, its current value, or what it lacks (base - current).
	public enum STATVALUETYPE
	{
		BASE,
		CURRENT,
		INVERSE
	}

	// STRONGER, EQUAL and WEAKER index the AI's target buckets; MAX means "any of them".
	public enum ELEMENT_COMPARISION
	{
		STRONGER,
		EQUAL,
		WEAKER,
		MAX
	}

	public enum CHARACTER_SEARCH_TYPE
	{
		MAX,
		MIN
	}

	public struct HitPower
	{
		public float power;
		public bool critical;
	}

	public class FinalDamageCalculation
	{
		public float remainingLife;
		public float remainingLifePerc;

		public FinalDamageCalculation(float _remainingLife, float _remainingLifePerc)
		{
			remainingLife = _remainingLife;
			remainingLifePerc = _remainingLifePerc;
		}
	}

	// Power of a hit before the target's defence: the attacker's stat times the multiplier.
	// CRIT is the chance of a critical hit in percent; a critical hit adds CRIT_DMG percent.
	public static HitPower CalculateHitPower(RingsBattleCharacterController attacker, RingsBattleCharacterController target, StatType stat, float multiplier, STATVALUETYPE statValueType)
	{
		HitPower hit = new HitPower();
		hit.power = GetStatValue(attacker, stat, statValueType) * multiplier;
		hit.critical = UnityEngine.Random.Range(0f, 100f) < GetStat(attacker, RingsStatType.CRIT);
		if (hit.critical)
		{
			hit.power *= 1f + GetStat(attacker, RingsStatType.CRIT_DMG) / 100f;
		}
		return hit;
	}

	// Damage the target takes from a hit of the given power: nothing while it is invulnerable; otherwise
	// power * power / (power + defence), times the element advantage, halved by a shield, at least 1.
	public static float CalculateFinalDamage(float power, float extraDefense, ELEMENT_TYPE attackerElement, RingsBattleCharacterController target)
	{
		if (power <= 0f || GetStat(target, RingsStatType.INVULNERABLE) > 0f)
		{
			return 0f;
		}

		float defense = UnityEngine.Mathf.Max(0f, GetStat(target, RingsStatType.DEF) + extraDefense);
		float damage = power * power / (power + defense);

		switch (CompareElements(attackerElement, target.GetElementType()))
		{
			case ELEMENT_COMPARISION.STRONGER:
				damage *= ELEMENT_STRONGER_DAMAGE;
				break;
			case ELEMENT_COMPARISION.WEAKER:
				damage *= ELEMENT_WEAKER_DAMAGE;
				break;
		}

		if (GetStat(target, RingsStatType.SHIELD) > 0f)
		{
			damage *= SHIELD_DAMAGE;
		}

		return UnityEngine.Mathf.Max(1f, UnityEngine.Mathf.Round(damage));
	}

	public static bool AttackKillsEnemy(float power, float extraDefense, ELEMENT_TYPE attackerElement, RingsBattleCharacterController target)
	{
		return CalculateFinalDamage(power, extraDefense, attackerElement, target) >= target.GetStatValue(StatType.HP);
	}

	// Nature beats water, water beats fire, fire beats nature; light and darkness beat each other.
	public static ELEMENT_COMPARISION CompareElements(ELEMENT_TYPE attacker, ELEMENT_TYPE defender)
	{
		if (Beats(attacker, defender))
		{
			return ELEMENT_COMPARISION.STRONGER;
		}
		if (Beats(defender, attacker))
		{
			return ELEMENT_COMPARISION.WEAKER;
		}
		return ELEMENT_COMPARISION.EQUAL;
	}

	// A debuff does not hold on an invulnerable target nor on one immune to debuffs.
	public static bool CanApplyDebuff(RingsBattleCharacterController from, RingsBattleCharacterController to)
	{
		return GetStat(to, RingsStatType.INVULNERABLE) <= 0f && GetStat(to, RingsStatType.INMUNE_TO_DEBUFF) <= 0f;
	}

	public static int GetMaxXPForLevel(int level)
	{
		return XP_PER_LEVEL * UnityEngine.Mathf.Max(1, level);
	}

	static bool Beats(ELEMENT_TYPE attacker, ELEMENT_TYPE defender)
	{
		switch (attacker)
		{
			case ELEMENT_TYPE.NATURE:
				return defender == ELEMENT_TYPE.WATER;
			case ELEMENT_TYPE.WATER:
				return defender == ELEMENT_TYPE.FIRE;
			case ELEMENT_TYPE.FIRE:
				return defender == ELEMENT_TYPE.NATURE;
			case ELEMENT_TYPE.LIGHT:
				return defender == ELEMENT_TYPE.DARKNESS;
			case ELEMENT_TYPE.DARKNESS:
				return defender == ELEMENT_TYPE.LIGHT;
		}
		return false;
	}

	static float GetStatValue(RingsBattleCharacterController character, StatType stat, STATVALUETYPE statValueType)
	{
		switch (statValueType)
		{
			case STATVALUETYPE.BASE:
				return character.GetStatBaseValue(stat);
			case STATVALUETYPE.INVERSE:
				return character.GetStatBaseValue(stat) - character.GetStatValue(stat);
		}
		return character.GetStatValue(stat);
	}

	static float GetStat(RingsBattleCharacterController character, StatType stat)
	{
		return character.HasStat(stat) ? character.GetStatValue(stat) : 0f;
	}
}
