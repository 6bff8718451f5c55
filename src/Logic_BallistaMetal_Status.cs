/*
 * Tracks four directional armour HP pools for a monster and uses them to reduce body damage until
 * the armour on the hit side is broken. DirectDamage picks a side from the hit angle, scales
 * armour damage by attack attribute, and passes reduced or full damage to the base status.
 * UpdateParts removes model pieces and shows weak-point UI for broken sides. It runs after
 * restoration so the model matches the restored fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Logic_BallistaMetal_Status : Logic_Monster_Status, IRestorationHandler
{
	[RestoreField("isFirstAttack")]
	public bool IsFirstAttack = true;

	[RestoreField("isLiveFront")]
	public bool IsLiveFront = true;

	[RestoreField("isLiveRight")]
	public bool IsLiveRight = true;

	[RestoreField("isLiveLeft")]
	public bool IsLiveLeft = true;

	[RestoreField("isLiveBack")]
	public bool IsLiveBack = true;

	public const int BREAKDIRECTION = 4;

	[RestoreField("frontHp")]
	public int m_FrontHp;

	[RestoreField("rightHp")]
	public int m_RightHp;

	[RestoreField("leftHp")]
	public int m_LeftHp;

	[RestoreField("backHp")]
	public int m_BackHp;

	public List<string> FirstParts;

	public List<string> FrontParts;

	public List<string> LeftParts;

	public List<string> RightParts;

	public List<string> BackParts;

	private BallistaMetalParameter Parameter;

	/// <summary>
	/// These are part name suffixes for each side, which DeleteParts appends to a fixed child path.
	/// </summary>
	public Logic_BallistaMetal_Status()
		: base()
	{
		FirstParts = new List<string>
		{
			"05"
		};
		FrontParts = new List<string>
		{
			"06",
			"13",
			"14",
			"16"
		};
		LeftParts = new List<string>
		{
			"02",
			"03",
			"07",
			"12"
		};
		RightParts = new List<string>
		{
			"01",
			"04",
			"08",
			"11"
		};
		BackParts = new List<string>
		{
			"09",
			"10",
			"15",
			"17"
		};
	}

	/// <summary>
	/// The parameter must be a BallistaMetalParameter or the cast throws. Each side's armour HP
	/// starts from it.
	/// </summary>
	public override void Init(CharacterParameter parameter)
	{
		base.Init(parameter);
		Parameter = (BallistaMetalParameter)parameter;
		m_FrontHp = Parameter.FrontHp;
		m_BackHp = Parameter.BackHp;
		m_RightHp = Parameter.RightHp;
		m_LeftHp = Parameter.LeftHp;
	}

	public void OnRestored()
	{
		UpdateParts();
	}

	public new Monster Owner
	{
		get
		{
			return base.Owner;
		}
	}

	protected virtual bool AutoDropItems
	{
		get
		{
			return true;
		}
	}

	/// <summary>
	/// Items drop only when HP has reached zero and the caller did not disable drops.
	/// </summary>
	protected override void Die(bool disable_drop = false)
	{
		base.Die();
		if (AutoDropItems && HP <= 0 && !disable_drop)
		{
			DropItems();
		}
	}

	public override long DirectDamage(long damage, int? randomSeed, DAMAGE_FLAGS flags, long comboDamage = 0L, AttackAttributes attackAttributes = AttackAttributes.None, CharacterBase attacker = null, AttackParam atkParam = null, Vector3? damageDirection = null)
	{
		// Vector3.Angle gives 0 to 180. A hit at 135 or more counts as front, above 90 and below
		// 135 as left or right by the attacker's side, and 90 or less as back.
		float hitAngle = Vector3.Angle(damageDirection.Value, Owner.GetStats().Direction);
		double armorDamage = damage;
		double bodyDamage = damage;
		double bodyComboDamage = comboDamage;
		// Only armour damage is scaled by attribute, and only an exact match to one of these five
		// values changes it.
		if (attackAttributes == AttackAttributes.Crush)
		{
			armorDamage *= Parameter.Crush;
		}
		if (attackAttributes == AttackAttributes.Magic)
		{
			armorDamage *= Parameter.Magic;
		}
		if (attackAttributes == AttackAttributes.Blow)
		{
			armorDamage *= Parameter.Blow;
		}
		if (attackAttributes == AttackAttributes.Slash)
		{
			armorDamage *= Parameter.Slash;
		}
		if (attackAttributes == AttackAttributes.Thrust)
		{
			armorDamage *= Parameter.Thrust;
		}
		float damageRate = 1f;
		float comboDamageRate = 1f;
		if (Parameter.DamageRate > 0f)
		{
			damageRate = Parameter.DamageRate;
		}
		if (Parameter.ComboDamageRate > 0f)
		{
			comboDamageRate = Parameter.ComboDamageRate;
		}
		armorDamage = Math.Min(armorDamage, DamageUtils.MAX_DAMAGE);
		// While the hit side still has HP after this hit, body damage is scaled by the rate (a
		// non-positive parameter rate means 1). Once the side is at zero or below, full damage
		// passes through. Example: damage 100, Slash 0.5, DamageRate 0.2 and front HP 300 give
		// front HP 250 and body damage 20. With front HP 30, it goes to -20 and body damage stays
		// 100.
		if (hitAngle >= 135f)
		{
			m_FrontHp -= (int)armorDamage;
			if (m_FrontHp > 0)
			{
				bodyDamage *= (double)damageRate;
				bodyComboDamage *= (double)comboDamageRate;
			}
		}
		else if (hitAngle < 135f && hitAngle > 90f && Owner.IsCharacterInLeft(attacker))
		{
			m_LeftHp -= (int)armorDamage;
			if (m_LeftHp > 0)
			{
				bodyDamage *= (double)damageRate;
				bodyComboDamage *= (double)comboDamageRate;
			}
		}
		else if (hitAngle < 135f && hitAngle > 90f && !Owner.IsCharacterInLeft(attacker))
		{
			m_RightHp -= (int)armorDamage;
			if (m_RightHp > 0)
			{
				bodyDamage *= (double)damageRate;
				bodyComboDamage *= (double)comboDamageRate;
			}
		}
		else if (hitAngle <= 90f)
		{
			m_BackHp -= (int)armorDamage;
			if (m_BackHp > 0)
			{
				bodyDamage *= (double)damageRate;
				bodyComboDamage *= (double)comboDamageRate;
			}
		}
		return base.DirectDamage((long)bodyDamage, randomSeed, flags, (long)bodyComboDamage, attackAttributes, attacker, atkParam, damageDirection);
	}

	/// <summary>
	/// Returns how many sides are marked not live, from 0 to 4. For example, only front and back
	/// live gives 2.
	/// </summary>
	public int DropItemIndex()
	{
		int brokenSides = BREAKDIRECTION;
		if (IsLiveFront)
		{
			brokenSides--;
		}
		if (IsLiveRight)
		{
			brokenSides--;
		}
		if (IsLiveLeft)
		{
			brokenSides--;
		}
		if (IsLiveBack)
		{
			brokenSides--;
		}
		return brokenSides;
	}

	public void UpdateParts()
	{
		BallistaMetal ballistaMetal = (BallistaMetal)Owner;
		if (!IsFirstAttack)
		{
			DeleteParts(FirstParts);
		}
		// A side's parts are removed only when its HP is at or below zero and its live flag is
		// cleared.
		if (m_FrontHp <= 0 && !IsLiveFront)
		{
			DeleteParts(FrontParts);
			ballistaMetal.SetWeakPointUI(ballistaMetal.transform, ballistaMetal.FrontUI, 1f, 180f);
		}
		if (m_RightHp <= 0 && !IsLiveRight)
		{
			DeleteParts(RightParts);
			ballistaMetal.SetWeakPointUI(ballistaMetal.transform, ballistaMetal.RightUI, 1f, 270f);
		}
		if (m_LeftHp <= 0 && !IsLiveLeft)
		{
			DeleteParts(LeftParts);
			ballistaMetal.SetWeakPointUI(ballistaMetal.transform, ballistaMetal.LeftUI, 1f, 90f);
		}
		if (m_BackHp <= 0 && !IsLiveBack)
		{
			DeleteParts(BackParts);
			ballistaMetal.SetWeakPointUI(ballistaMetal.transform, ballistaMetal.BackUI, 1f, 0f);
		}
	}

	private void DeleteParts(List<string> names)
	{
		foreach (string name in names)
		{
			Transform part = Owner.CacheTrans.FindChild("Ballista_Metal(Clone)/e_b_1005_02/Ballista_parts_" + name);
			// Parts not found under the path are skipped.
			if ((bool)part)
			{
				UnityEngine.Object.Destroy(part.gameObject, 0f);
			}
		}
	}
}
