/*
 * Heals the owning character by a share of the damage it deals, then plays the drain effect.
 * Nothing happens while the owner is dead or in a skill state.
 */
using UnityEngine;

public class BaseDamageDrain : MonoBehaviour, ICharacterAttackHandler
{
	private CharacterBase owner;
	private float recoveryPerDamage;

	public void OnCharacterAttack(CharacterBase target, int finalDamage, int comboDamage, AttackAttributes attackAttributes, DAMAGE_FLAGS flags = DAMAGE_FLAGS.NONE)
	{
		if (owner.Status.HP <= 0)
		{
			return;
		}

		if (owner.State.IsSkillState)
		{
			return;
		}

		// Combo damage is left out of the share. For example, final 120, combo 20 and a rate of
		// 0.1 heal floor(10) = 10.
		int recoverValue = Mathf.FloorToInt((finalDamage-comboDamage) * this.recoveryPerDamage);
		if (recoverValue <= 0)
		{
			return;
		}

		// Healing goes through the owner's operation pipeline rather than changing status
		// directly.
		var op = owner.CreateRecoverOperation(recoverValue);
		owner.Operator.ExecuteOperations(op);

		owner.Effect.PlayPassiveSkillEffect(PASSIVE_EFFECT_TYPE.DRAIN, true);
	}

	private void Awake()
	{
		owner = GetComponent<CharacterBase>();
	}

	public void AddRecoveryRate(float recoveryPerDamage)
	{
		this.recoveryPerDamage += recoveryPerDamage;
	}
}
