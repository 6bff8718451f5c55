using UnityEngine;

/// <summary>
/// Shield raised by a skill: while EnabledCount is above zero, damage from an attacker is cut by
/// DamageCutRate and each hit taken uses up one count (SHIELD_TYPE.DAMAGE_COUNT).
/// </summary>
public class ShieldStatus : BadStatusBase, ICharacterDamageHandler, ICharacterDamageMultiplyHandler
{
	CharacterBase _owner;

	public int EnabledCount { get; set; }
	public float DamageCutRate { get; set; }
	public SHIELD_TYPE ShieldType { get; private set; }

	/// <summary>
	/// A shield already up keeps its larger count, and its larger cut rate for the same type.
	/// </summary>
	public void UnfoldShield(int enabledCount, float damageCutRate, SHIELD_TYPE type)
	{
		if (EnabledCount == 0 || ShieldType != type || DamageCutRate < damageCutRate)
		{
			DamageCutRate = damageCutRate;
		}
		ShieldType = type;
		EnabledCount = Mathf.Max(EnabledCount, enabledCount);
		_owner.Effect.ShieldEffect.Begin();
	}

	public override void ClearStatus()
	{
		EnabledCount = 0;
		_owner.Effect.ShieldEffect.End();
	}

	public float OnCharacterDamageMultiply(CharacterBase attacker, AttackAttributes attackAttributes,
		DAMAGE_FLAGS flags = DAMAGE_FLAGS.NONE)
	{
		if (EnabledCount > 0 && attacker != null)
		{
			return 1f - DamageCutRate;
		}
		return 1f;
	}

	public void OnCharacterDamage(CharacterBase target, int damage, AttackAttributes attackAttributes,
		CharacterBase attacker = null, DAMAGE_FLAGS flags = DAMAGE_FLAGS.NONE)
	{
		if (EnabledCount > 0 && attacker != null)
		{
			EnabledCount -= 1;
			if (EnabledCount == 0)
			{
				_owner.Effect.ShieldEffect.End();
				_owner.Effect.ShieldDestroyEffect.Begin();
			}
		}
	}

	void Awake()
	{
		_owner = GetComponent<CharacterBase>();
	}
}
