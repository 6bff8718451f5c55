/*
 * Strikes back at whoever damages this character with a percentage of the damage taken.
 */
using UnityEngine;

public class CounterDamage : MonoBehaviour, ICharacterDamageHandler
{
    [SerializeField]
    float rate;

    public float Rate
    {
        get
        {
            return rate;
        }
        set
        {
            rate = value;
        }
    }

    public void OnCharacterDamage(CharacterBase target, int damage, AttackAttributes attackAttributes, CharacterBase attacker = null ,DAMAGE_FLAGS flags = DAMAGE_FLAGS.NONE)
    {

        // A counter-typed hit is itself skipped, so two characters that both counter can't bounce
        // counters back and forth.
        if ((flags & DAMAGE_FLAGS.DISABLE_COUNTER) != 0)
        {
            return;
        }
        if (attacker == null )
        {
            return;
        }
        if(attackAttributes == AttackAttributes.Counter)
        {
            return;
        }
        // Self-inflicted damage is never countered.
        if(attacker.Id == target.Id)
        {
            return;
        }
        var operation = new DirectDamageOperation();
        operation.AttackAttributes = AttackAttributes.Counter;
        operation.Attacker = target;
        // Rate is a percentage: 200 damage at rate 25 gives 200 × 25 / 100 = 50.
        operation.Damage = Mathf.RoundToInt(damage * rate/100);
        operation.DamageFlags = DAMAGE_FLAGS.DONT_DIE;
        operation.KnockBackParameter = new KnockBackParameter();

        attacker.Operator.ExecuteOperations(operation);
    }

}
