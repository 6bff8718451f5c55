/*
 * Computes battle damage as a long. The character-based overloads resolve stats with GetStats and
 * all end in the AttackInfo overload. That overload handles Gravity attacks as a fraction of HP.
 * Otherwise it decides the critical hit, scales attack by multipliers and resistance, and then
 * applies the attack-versus-defense formula for physical attributes or passes attack straight
 * through. Combo damage is computed alongside and kept only as its excess over base damage.
 */
using UnityEngine;
using System.Collections.Generic;

public static class DamageUtils
{
	public static long MAX_DAMAGE = 99999999L;

	/// <summary>
	/// Defense is clamped to at least 1 to avoid division by zero. Example: attack 100 and defense
	/// 50 give a=75 and b=20, so 75. Defense 400 gives a=1 and b=5, so 5. Zero attack still yields
	/// 1.
	/// </summary>
	public static DamageResult CalculateDamage(double attack, double defense)
	{
		if (attack < 0.0)
		{
			return default(DamageResult);
		}
		defense = System.Math.Max(defense, 1.0);
		double a = System.Math.Max(attack - defense * 0.5, 1.0);
		double b = attack * 0.2 * System.Math.Min(attack / defense, 1.0);
		double damage = System.Math.Max(System.Math.Max(a, b), 1.0);
		return new DamageResult
		{
			BaseDamage = System.Convert.ToInt64(damage)
		};
	}

	public static DamageResult CalculateDamage(BattleCharacterStats attacker, BattleCharacterStats defender, AttackInfo attackInfo)
	{
		if (attackInfo.Attributes == AttackAttributes.Gravity)
		{
			int resistance = defender.resistance.GetResistance(AttackAttributes.Gravity);
			// The three top flag bits let a hit ignore 100+ resistance, hit a defender at HP 1 or
			// less, and scale from defMaxHP instead of current HP.
			bool ignoresFullResistance = (attackInfo.flag & int.MinValue) != 0;
			bool hitsAtOneHP = (attackInfo.flag & 1073741824) != 0;
			bool scalesFromMaxHP = (attackInfo.flag & 536870912) != 0;
			long baseDamage;
			if ((resistance >= 100 && !ignoresFullResistance) || (defender.HP <= 1f && !hitsAtOneHP))
			{
				baseDamage = 0L;
			}
			else
			{
				float gravityRate = attackInfo.AttackAttributesValue;
				// Example: HP 800 at rate 0.25 gives 200, with the fraction truncated by the cast.
				baseDamage = (long)((double)((!scalesFromMaxHP) ? defender.HP : attackInfo.defMaxHP) * (double)gravityRate);
			}
			return new DamageResult
			{
				BaseDamage = baseDamage
			};
		}
		double defense = defender.Defense;
		double attack = attackInfo.Attack;
		bool isCritical;
		// The hit is critical when the attack direction is within 90 degrees of the defender's
		// facing. The critical multiplier is floored at 1.
		if (!attackInfo.NoCritical && IsPhysicalAttack(attackInfo.Attributes) && attackInfo.Direction.HasValue && Vector3.Angle(attackInfo.Direction.Value, defender.Direction) <= 90f)
		{
			isCritical = true;
			attack *= Mathf.Max(attacker.CriticalMultiplier, 1f);
		}
		else
		{
			isCritical = false;
		}
		// Criticality is resolved first so that even zero-damage results report it. Thrust is
		// exempt from the critical-only rule.
		if (attackInfo.Attributes != AttackAttributes.Thrust && defender.OnlyCritical && !isCritical)
		{
			DamageResult result = default(DamageResult);
			result.IsCritical = isCritical;
			return result;
		}
		if (defender.NoDamage)
		{
			DamageResult result = default(DamageResult);
			result.IsCritical = isCritical;
			return result;
		}
		attack *= Mathf.Max(attacker.AttackMultiplier, 0f);
		if (defender.resistance != null)
		{
			attack = defender.resistance.CalcDamage(attack, attackInfo.Attributes, attackInfo.DownResist);
		}
		// Combo attack is derived after resistance, so it shares those reductions.
		double comboAttack = (!attackInfo.NoComboDamage) ? (attack * (double)Mathf.Max(attacker.ComboMultiplier, 0f)) : 0.0;
		DamageResult damageResult;
		DamageResult comboResult;
		if (IsPhysicalAttack(attackInfo.Attributes))
		{
			defense *= (double)Mathf.Max(defender.DefenseMultiplier, 0f);
			damageResult = CalculateDamage(attack, defense);
			comboResult = CalculateDamage(comboAttack, defense);
		}
		else
		{
			damageResult = new DamageResult
			{
				BaseDamage = System.Convert.ToInt64(attack)
			};
			comboResult = new DamageResult
			{
				BaseDamage = System.Convert.ToInt64(comboAttack)
			};
		}
		// Zero combo attack still scores 1 through the formula, but subtracting base damage (at
		// least 1) leaves 0.
		damageResult.ComboDamage = System.Math.Max(comboResult.BaseDamage - damageResult.BaseDamage, 0L);
		if ((attackInfo.flag & 1) != 0)
		{
			// This multiplies the value stored on the defender's stats, so repeated calls with
			// this flag compound it.
			defender.DamageCutMultiplier = defender.DamageCutMultiplier * defender.SkillDmgMultiplier;
		}
		// DamageCutMultiplier is only applied when a final multiplier is present.
		if (attackInfo.FinalDamageMultiplier.HasValue)
		{
			damageResult.BaseDamage = System.Convert.ToInt64(damageResult.BaseDamage * attackInfo.FinalDamageMultiplier.Value * defender.DamageCutMultiplier);
			damageResult.ComboDamage = System.Convert.ToInt64(damageResult.ComboDamage * attackInfo.FinalDamageMultiplier.Value * defender.DamageCutMultiplier);
		}
		damageResult.IsCritical = isCritical;
		return damageResult;
	}

	public static DamageResult CalculateDamage(BattleCharacterStats attacker, BattleCharacterStats defender, double attack, Vector3? attackDirection = null)
	{
		return CalculateDamage(attacker, defender, new AttackInfo
		{
			Attack = attack,
			Direction = attackDirection
		});
	}

	public static DamageResult CalculateDamage(IBattleCharacter attacker, IBattleCharacter defender, AttackInfo attackInfo)
	{
		return CalculateDamage(attacker.GetStats(), defender.GetStats(), attackInfo);
	}

	public static DamageResult CalculateDamage(IBattleCharacter attacker, IBattleCharacter defender, double attack, Vector3? attackDirection = null)
	{
		return CalculateDamage(attacker.GetStats(), defender.GetStats(), attack, attackDirection);
	}

	public static bool IsPhysicalAttack(AttackAttributes attr)
	{
		// Only these attributes use the defense formula and can be critical.
		if (attr == AttackAttributes.None || attr == AttackAttributes.Blow || attr == AttackAttributes.Crush || attr == AttackAttributes.Magic || attr == AttackAttributes.Thrust || attr == AttackAttributes.Slash)
		{
			return true;
		}
		return false;
	}

	public static List<AttackAttributes> GetElementsFromBit(int elementBits)
	{
		List<AttackAttributes> list = new List<AttackAttributes>();
		// Only bits 1 to 15 are read, in ascending order. For example, 0b0110 yields the values 2
		// and 4.
		for (int i = 1; i < 16; i++)
		{
			int elementBit = 1 << i;
			if ((elementBits & elementBit) != 0)
			{
				list.Add((AttackAttributes)elementBit);
			}
		}
		return list;
	}
	
	public static bool CalculateMuteki(int rate)
	{
		bool result = false;
		// The int Range excludes its maximum, so the roll is 0 to 99. A rate of 30 succeeds 30% of
		// the time, a rate of 0 never, and a rate of 100 always.
		if (Random.Range(0, 100) < rate)
		{
			result = true;
		}
		return result;
	}
}
