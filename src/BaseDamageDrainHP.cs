/*
 * Works like the other drain handler, but without the zero-HP check, and it heals straight through
 * Status.Recover instead of a recover operation.
 */
using UnityEngine;

public class BaseDamageDrainHP : MonoBehaviour, ICharacterAttackHandler
{
    private CharacterBase owner;
    private float recoveryPerDamage;

    public void OnCharacterAttack(CharacterBase target, int finalDamage, int comboDamage, AttackAttributes attackAttributes, DAMAGE_FLAGS flags = DAMAGE_FLAGS.NONE)
    {

        if (owner.State.IsSkillState)
        {
            return;
        }

        // The value is rounded down, so a small gap does nothing. For example, (9 - 0) × 0.1 = 0.9
        // gives zero: no heal and no effect.
        int recoverValue = Mathf.FloorToInt((finalDamage - comboDamage) * this.recoveryPerDamage);
        if (recoverValue <= 0)
        {
            return;
        }

        owner.Status.Recover(recoverValue, true);//operation .. .HPを使用しない

        owner.Effect.PlayPassiveSkillEffect(PASSIVE_EFFECT_TYPE.DRAIN, true);
    }

    private void Awake()
    {
        owner = GetComponent<CharacterBase>();
    }

    /// <summary>
    /// Each call adds to the rate, which starts at zero, so no drain happens until this is called.
    /// </summary>
    public void AddRecoveryRate(float recoveryPerDamage)
    {
        this.recoveryPerDamage += recoveryPerDamage;
    }
}
