/*
 * Base stats shared by monsters, with serializable helpers for HP-band attack ratios and angular
 * weak points.
 */
using UnityEngine;
using System;

public class MonsterParameter : CharacterParameter
{
	public int Level;
	public float Speed;
	public byte WeakType;
	public WeakPoint[] WeakPoints;
	public int[] AttackPowers;
	public MonsterAttackRatio[] AttackRatios;
	public int RewardMoneyPer = 1;
	public int RewardItemPer = 1;

	public int GetAttackPower (int attackNumber)
	{
		// Indexes directly, so attackNumber must be below AttackPowers.Length, or an
		// IndexOutOfRangeException is thrown.
		return AttackPowers [attackNumber];
	}

	public virtual string GetName ()
	{
		return string.Empty;
	}
}

[Serializable]
public class MonsterAttackRatio
{
	public int MinHP;
	public int MaxHP;
	public float[] Ratio;
}

[Serializable]
public class WeakPoint
{
	public float AngleOffset;
	public float AngleSize;
	public float DamageMultiplier;
}
